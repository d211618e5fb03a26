// Stand-in for the Unity engine's math types: Vector2/3/4, Quaternion, Rect, Color, Mathf, Random, Ray, RaycastHit, LayerMask; they compute as Unity's do.
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }

		public void Normalize()
		{
			float mag = magnitude;
			this = mag > 1E-05f ? this / mag : zero;
		}

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		// Unity's approximate equality: the squared distance is below 1e-10.
		public static bool operator ==(Vector2 a, Vector2 b) { Vector2 d = a - b; return d.x * d.x + d.y * d.y < 9.99999944E-11f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override bool Equals(object other) { return other is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }

		public Vector3 normalized
		{
			get
			{
				Vector3 v = this;
				v.Normalize();
				return v;
			}
		}

		public void Normalize()
		{
			float mag = magnitude;
			this = mag > 1E-05f ? this / mag : zero;
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		// t is clamped to [0, 1], as in Unity.
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		// Unity's approximate equality: the squared distance is below 1e-10.
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public static Vector4 zero { get { return new Vector4(); } }

		// Unity's approximate equality: the squared distance is below 1e-10.
		public static bool operator ==(Vector4 a, Vector4 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z, dw = a.w - b.w;
			return dx * dx + dy * dy + dz * dz + dw * dw < 9.99999944E-11f;
		}
		public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector4 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		// Rotation of angle degrees around axis.
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = Mathf.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(half));
		}

		// Degrees; applied as Unity does: around z, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		// Each angle in [0, 360), for the same z, x, y order.
		public Vector3 eulerAngles
		{
			get
			{
				double m02 = 2.0 * ((double)x * z + (double)w * y);
				double m12 = 2.0 * ((double)y * z - (double)w * x);
				double m22 = 1.0 - 2.0 * ((double)x * x + (double)y * y);
				double m10 = 2.0 * ((double)x * y + (double)w * z);
				double m11 = 1.0 - 2.0 * ((double)x * x + (double)z * z);
				double m00 = 1.0 - 2.0 * ((double)y * y + (double)z * z);
				double m20 = 2.0 * ((double)x * z - (double)w * y);
				double cosX = System.Math.Sqrt(m02 * m02 + m22 * m22);
				double ex = System.Math.Atan2(-m12, cosX);
				double ey, ez;
				if (cosX > 1E-05)
				{
					ey = System.Math.Atan2(m02, m22);
					ez = System.Math.Atan2(m10, m11);
				}
				else
				{
					// Gimbal lock: x is +-90, so y and z turn about the same axis; z is taken as 0.
					ey = System.Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				return new Vector3(To360((float)(ex * Mathf.Rad2Deg)), To360((float)(ey * Mathf.Rad2Deg)), To360((float)(ez * Mathf.Rad2Deg)));
			}
		}

		static float To360(float angle)
		{
			angle %= 360f;
			if (angle <= 0f) angle += 360f;
			return angle >= 360f ? 0f : angle;
		}

		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		// Rotates the point by the rotation.
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin { get { return x; } }
		public float xMax { get { return x + width; } }
		public float yMin { get { return y; } }
		public float yMax { get { return y + height; } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }

		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Mathf
	{
		public const float PI = (float)System.Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;

		public static float Abs(float f) { return System.Math.Abs(f); }
		public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Cos(float f) { return (float)System.Math.Cos(f); }
		public static float Tan(float f) { return (float)System.Math.Tan(f); }
		public static float Ceil(float f) { return (float)System.Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
		// Halves round to the even number, as in Unity.
		public static float Round(float f) { return (float)System.Math.Round(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
		// 1 for 0, as in Unity.
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) value = min;
			else if (value > max) value = max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min) value = min;
			else if (value > max) value = max;
			return value;
		}

		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
	}

	// One generator for the whole run, seeded anew at each launch as in Unity; InitState reseeds it.
	public static class Random
	{
		/// <summary>
		/// System.Random is used here instead of Unity's own generator, so a run seeded through
		/// InitState gives other numbers than Unity does for the same seed.
		/// </summary>
		static System.Random generator = new System.Random();

		public static void InitState(int seed) { generator = new System.Random(seed); }

		// In [0, 1], both ends included.
		public static float value { get { return (float)(generator.Next() / (double)(int.MaxValue - 1)); } }

		// In [min, max], both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// In [min, max), max excluded; min when they are equal; in [max + 1, min] when max < min, as in Unity.
		public static int Range(int min, int max) { return max >= min ? generator.Next(min, max) : generator.Next(max, min) + 1; }
	}

	public struct Ray
	{
		public Vector3 origin { get; }
		public Vector3 direction { get; }

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public struct LayerMask
	{
		// Unity's built-in layers plus the project's own "Objetos" layer.
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				case "Objetos": return 8;
				default: return -1;
			}
		}
	}
}
