// Stand-in for the Unity engine (UnityEngine): WWW. file:// URLs are read for real; a Facebook profile picture
// (graph.facebook.com/<id>/picture, part of the Facebook stand-in) is a blank 64x64 PNG; any other URL fails with
// error "no network" (there is no network). As in Unity, a request is done from the next frame on.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		byte[] m_Bytes = new byte[0];
		string m_Error;
		readonly int m_Frame = Runtime.frameCount;

		public WWW(string url)
		{
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
				else m_Error = "Couldn't open file " + path;
			}
			else if (url != null && url.Contains("graph.facebook.com/") && url.Contains("/picture")) m_Bytes = new Texture2D(64, 64).EncodeToPNG();
			else m_Error = "no network";
		}

		public bool isDone { get { return Runtime.frameCount > m_Frame; } }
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
