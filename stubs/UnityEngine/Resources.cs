// Stand-in for the Unity engine (UnityEngine): Resources (host-registered prefabs, then files under the output's
// Resources folder: .xml/.txt give a TextAsset, .png a Texture2D) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string m_Text = "";

		// For the host (scene builders), which sets inspector TextAssets.
		public TextAsset(string text) { m_Text = text ?? ""; }

		public string text { get { return m_Text; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Reset() { loaded.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		static Object Load(string path, Type type)
		{
			GameObject prefab;
			if (Runtime.prefabs.TryGetValue(path, out prefab) && type.IsInstanceOfType(prefab)) return prefab;
			Object asset;
			if (!loaded.TryGetValue(path, out asset) || Object.IsNull(asset))
			{
				asset = LoadFile(path);
				if (asset == null) return null;
				loaded[path] = asset;
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		static Object LoadFile(string path)
		{
			string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			Object asset = null;
			// Only .xml and .txt files become TextAssets in this stub; Unity also imports other
			// text extensions, such as .bytes, .json and .csv, as TextAsset.
			if (File.Exists(baseName + ".xml")) asset = new TextAsset(File.ReadAllText(baseName + ".xml"));
			else if (File.Exists(baseName + ".txt")) asset = new TextAsset(File.ReadAllText(baseName + ".txt"));
			else if (File.Exists(baseName + ".png"))
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadPngHeader(File.ReadAllBytes(baseName + ".png"));
				asset = tex;
			}
			if (asset != null) asset.name = Path.GetFileName(path);
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in loaded)
			{
				if (ReferenceEquals(pair.Value, assetToUnload))
				{
					loaded.Remove(pair.Key);
					break;
				}
			}
		}
	}
}
