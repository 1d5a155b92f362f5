// Stand-in for Unity's Resources folder and assets: Resources.Load reads src/Resources as copied beside the
// assembly (.xml/.txt/.bytes as TextAsset, .png as Texture2D, .wav as AudioClip) and the prefabs the host registered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			Object o;
			if (!Player.sPrefabs.TryGetValue(path, out o) && !sLoaded.TryGetValue(path, out o))
			{
				o = LoadFile(path);
				if (o != null)
				{
					sLoaded[path] = o;
				}
			}
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		static Object LoadFile(string path)
		{
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			// Only the first extension found is used, so a type filter can't reach a second file
			// of the same name, unlike Unity, which looks for an asset of the asked type.
			foreach (string ext in new string[] { ".xml", ".txt", ".bytes", ".png", ".wav" })
			{
				if (!File.Exists(basePath + ext))
				{
					continue;
				}
				byte[] data = File.ReadAllBytes(basePath + ext);
				Object o;
				if (ext == ".png")
				{
					Texture2D tex = new Texture2D(4, 4);
					tex.LoadImage(data);
					o = tex;
				}
				else if (ext == ".wav")
				{
					o = AudioClip.FromWav(data);
				}
				else
				{
					o = new TextAsset(data);
				}
				o.name = Path.GetFileName(path);
				return o;
			}
			return null;
		}

		public static void UnloadAsset(Object asset)
		{
			if (asset == null)
			{
				return;
			}
			foreach (KeyValuePair<string, Object> pair in sLoaded)
			{
				if (pair.Value == asset)
				{
					sLoaded.Remove(pair.Key);
					break;
				}
			}
			asset.mDestroyed = true;
			Object.sAll.Remove(asset);
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = Object.sAll.FindAll(o => type.IsInstanceOfType(o) && !o.mDestroyed);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}
	}

	public class TextAsset : Object
	{
		protected byte[] mBytes;

		public TextAsset(byte[] bytes)
		{
			mBytes = bytes;
		}

		public string text { get { return Encoding.UTF8.GetString(mBytes); } }
		public byte[] bytes { get { return mBytes; } }
	}

	// Unity's web loader: file:// URLs are read from disk; there is no network here, so other URLs fail. Dispose has nothing to release.
	public class WWW : IDisposable
	{
		protected byte[] mBytes;

		public WWW(string url)
		{
			if (url.StartsWith("file://"))
			{
				string file = new Uri(url).LocalPath;
				if (File.Exists(file))
				{
					mBytes = File.ReadAllBytes(file);
				}
				else
				{
					error = "Couldn't open file " + file;
				}
			}
			else
			{
				error = "Could not resolve host: no network";
			}
		}

		public string error { get; protected set; }
		/// <summary>
		/// Loading ends in the constructor, so this is true at once, while Unity's WWW downloads in
		/// the background.
		/// </summary>
		public bool isDone { get { return true; } }
		public byte[] bytes { get { return mBytes; } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(4, 4);
				if (mBytes != null)
				{
					tex.LoadImage(mBytes);
				}
				return tex;
			}
		}

		public void Dispose()
		{
		}
	}
}
