// Stand-in for the Unity engine (UnityEngine): Physics (gravity, Raycast against collider boxes), Collider, BoxCollider,
// Rigidbody, ConstantForce, HingeJoint. Trigger messages are sent by the runtime (Runtime.cs).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// World box: centre and half extents (rotation is ignored for the extents).
		internal virtual void GetWorldBox(out Vector3 center, out Vector3 half)
		{
			center = transform.position;
			Vector3 s = transform.lossyScale;
			half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override void GetWorldBox(out Vector3 worldCenter, out Vector3 half)
		{
			worldCenter = transform.TransformPoint(center);
			Vector3 s = transform.lossyScale;
			half = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) * 0.5f;
		}
	}

	public sealed class Rigidbody : Component { }

	public sealed class ConstantForce : Behaviour { }

	public sealed class HingeJoint : Component { }

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Nearest enabled collider on an active object of a layer in layerMask that the ray enters
		// within distance; a collider the ray starts inside is not hit (as in Unity).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in Runtime.colliders)
			{
				if (c.m_Destroyed || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 center, half;
				c.GetWorldBox(out center, out half);
				float enter;
				if (!Enter(ray, center, half, out enter) || enter > distance || enter >= best) continue;
				best = enter;
				hitInfo.collider = c;
			}
			return !float.IsPositiveInfinity(best);
		}

		// Slab test; false when the ray misses or starts inside the box.
		static bool Enter(Ray ray, Vector3 center, Vector3 half, out float enter)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			float[] o = { ray.origin.x - center.x, ray.origin.y - center.y, ray.origin.z - center.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] h = { half.x, half.y, half.z };
			enter = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < -h[i] || o[i] > h[i]) return false;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i];
				float t2 = (h[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < tmin || tmin < 0f) return false;
			enter = tmin;
			return true;
		}
	}
}
