// Stand-in for the Unity engine (UnityEngine): WWW. file:// URLs are read for real at once; any other URL fails
// with error "no network" (there is no network).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public WWW(string url)
		{
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
				else m_Error = "Couldn't open file " + path;
			}
			else m_Error = "no network";
		}

		public bool isDone { get { return true; } }
		public string error { get { return m_Error; } }
		public string text { get { return m_Error != null ? "" : Encoding.UTF8.GetString(m_Bytes); } }

		// Sets the texture's size from the PNG header.
		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (m_Error == null && tex != null) tex.LoadPngHeader(m_Bytes);
		}

		public void Dispose() { }
	}
}
