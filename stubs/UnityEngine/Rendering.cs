// Stand-in for the Unity engine (UnityEngine): Camera (screen <-> world, perspective and orthographic), Renderer, Mesh,
// Material, Shader, Texture/Texture2D (size and pixels held, PNG header read, PNG written), Animation, Light, ParticleEmitter, GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// Fixed at 60 with no setter in this stub, unlike Unity, where fieldOfView can be set.
		/// </summary>
		public float fieldOfView { get; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;

		// The enabled Camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Runtime.cameras)
					if (!c.m_Destroyed && c.enabled && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy) return c;
				return null;
			}
		}

		// Half the view's width and height at distance z in front of the camera.
		void HalfExtents(float z, out float halfWidth, out float halfHeight)
		{
			float aspect = Screen.height == 0 ? 1f : Screen.width / (float)Screen.height;
			halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * z;
			halfWidth = halfHeight * aspect;
		}

		// Pixels (origin bottom-left) and z = distance along the camera's forward axis.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfExtents(position.z, out hw, out hh);
			Vector3 view = new Vector3((position.x / Screen.width * 2f - 1f) * hw, (position.y / Screen.height * 2f - 1f) * hh, position.z);
			return transform.position + transform.rotation * view;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 view = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hw, hh;
			HalfExtents(view.z, out hw, out hh);
			float sx = hw == 0f ? 0f : (view.x / hw + 1f) * 0.5f * Screen.width;
			float sy = hh == 0f ? 0f : (view.y / hh + 1f) * 0.5f * Screen.height;
			return new Vector3(sx, sy, view.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public sealed class Mesh : Object
	{
		public Mesh() { }

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Color[] colors { get; set; } = new Color[0];
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name gives a shader in this stub, unlike Unity, which returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() { }

		public Material(Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		/// <summary>
		/// SetFloat and SetVector store nothing in this stub, unlike Unity, which keeps the value
		/// on the material.
		/// </summary>
		public void SetFloat(string propertyName, float value) { }
		public void SetVector(string propertyName, Vector4 vector) { }
	}

	public enum TextureFormat
	{
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }

		/// <summary>
		/// Format, mipmap and linear are ignored in this stub.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { Resize(width, height); }

		internal void Resize(int width, int height)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			pixels = new Color[m_Width * m_Height];
		}

		// Size from the PNG header; the image itself is not decoded (the pixels stay blank).
		internal bool LoadPngHeader(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G') return false;
			Resize(ReadInt(data, 16), ReadInt(data, 20));
			return true;
		}

		static int ReadInt(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

		public void Apply() { }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					if (x + i >= 0 && x + i < m_Width && y + j >= 0 && y + j < m_Height)
						block[j * blockWidth + i] = pixels[(y + j) * m_Width + x + i];
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			// An array of the wrong length is copied as far as it fits in this stub, unlike Unity,
			// which rejects it.
			if (colors != null) Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		// Packs the textures in rows from the bottom-left, padding pixels apart, into a square power-of-two
		// atlas of at most maximumAtlasSize; returns each texture's rect in 0..1 UV space.
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
		{
			int size = 1;
			int[] xs, ys;
			while (true)
			{
				// When the textures do not fit even at maximumAtlasSize, this stub keeps their
				// sizes and clips what runs past the edge, unlike Unity, which scales them down to
				// fit.
				if (TryPack(textures, padding, size, out xs, out ys) || size >= maximumAtlasSize) break;
				size *= 2;
			}
			Resize(size, size);
			Rect[] rects = new Rect[textures.Length];
			for (int k = 0; k < textures.Length; k++)
			{
				Texture2D t = textures[k];
				if (t == null) continue;
				rects[k] = new Rect(xs[k] / (float)size, ys[k] / (float)size, t.width / (float)size, t.height / (float)size);
				for (int j = 0; j < t.height; j++)
					for (int i = 0; i < t.width; i++)
						if (xs[k] + i < size && ys[k] + j < size)
							pixels[(ys[k] + j) * size + xs[k] + i] = t.pixels[j * t.width + i];
			}
			return rects;
		}

		static bool TryPack(Texture2D[] textures, int padding, int size, out int[] xs, out int[] ys)
		{
			xs = new int[textures.Length];
			ys = new int[textures.Length];
			int x = 0, y = 0, rowHeight = 0;
			bool fits = true;
			for (int k = 0; k < textures.Length; k++)
			{
				Texture2D t = textures[k];
				if (t == null) continue;
				if (x > 0 && x + t.width > size)
				{
					x = 0;
					y += rowHeight + padding;
					rowHeight = 0;
				}
				xs[k] = x;
				ys[k] = y;
				if (x + t.width > size || y + t.height > size) fits = false;
				x += t.width + padding;
				rowHeight = Math.Max(rowHeight, t.height);
			}
			return fits;
		}

		// A real PNG (RGBA, 8 bits) of the held pixels.
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				for (int row = m_Height - 1; row >= 0; row--)   // PNG rows go top-down, pixels bottom-up
				{
					z.WriteByte(0);
					for (int i = 0; i < m_Width; i++)
					{
						Color c = pixels[row * m_Width + i];
						z.WriteByte(ToByte(c.r));
						z.WriteByte(ToByte(c.g));
						z.WriteByte(ToByte(c.b));
						z.WriteByte(ToByte(c.a));
					}
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, m_Width);
			WriteInt(header, 4, m_Height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		static void WriteInt(byte[] d, int i, int v)
		{
			d[i] = (byte)(v >> 24);
			d[i + 1] = (byte)(v >> 16);
			d[i + 2] = (byte)(v >> 8);
			d[i + 3] = (byte)v;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[8 + data.Length + 4];
			WriteInt(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteInt(b, 8 + data.Length, (int)(crc ^ 0xFFFFFFFF));
			s.Write(b, 0, b.Length);
		}
	}

	public sealed class Animation : Behaviour { }

	public sealed class Light : Behaviour { }

	public class ParticleEmitter : Component { }

	public static class GUI
	{
		// Nothing is drawn, so no button is ever clicked.
		public static bool Button(Rect position, string text) { return false; }
	}
}
