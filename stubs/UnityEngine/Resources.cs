// Stand-in for UnityEngine.Resources: loads assets from files under a Resources folder; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static string s_root;

		internal static string root
		{
			get
			{
				if (s_root == null)
				{
					s_root = Environment.GetEnvironmentVariable("EDEN_RESOURCES");
					if (string.IsNullOrEmpty(s_root))
						s_root = Search(AppDomain.CurrentDomain.BaseDirectory) ?? Search(Directory.GetCurrentDirectory()) ?? "Resources";
				}
				return s_root;
			}
		}

		static string Search(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, Path.Combine("src", Path.Combine("Assets", "Resources")));
				if (Directory.Exists(p))
					return p;
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object o;
			if (s_cache.TryGetValue(key, out o) && o != null)
				return o;
			o = Read(path, systemTypeInstance);
			// Unity's Load returns null for a missing asset, whereas this stub logs a warning and
			// returns a blank object, which is also cached under the key.
			if (o == null)
			{
				Debug.LogWarning("Resources.Load: no " + systemTypeInstance.Name + " at '" + path + "', using a blank placeholder");
				o = Blank(systemTypeInstance);
			}
			o.name = Path.GetFileName(path);
			s_cache[key] = o;
			return o;
		}

		static Object Read(string path, Type type)
		{
			string full = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
				if (image && type.IsAssignableFrom(typeof(Texture2D)))
				{
					Texture2D t = new Texture2D(2, 2);
					t.LoadImage(File.ReadAllBytes(file));
					t.wrapMode = TextureWrapMode.Clamp;
					return t;
				}
				if (image)
					continue;
				if (type.IsAssignableFrom(typeof(Material)) && (type == typeof(Material) || ext == ".mat"))
					return new Material(Shader.Find(Path.GetFileNameWithoutExtension(file)));
				// The font file is never read here; a new Font is returned, whereas Unity loads
				// the font's data.
				if (type.IsAssignableFrom(typeof(Font)))
					return new Font();
			}
			return null;
		}

		static Object Blank(Type type)
		{
			if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Object))
				return new Texture2D(1, 1);
			if (type == typeof(Material))
				return new Material(Shader.Find("Default"));
			return (Object)Activator.CreateInstance(type, true);
		}

		internal static void Reset()
		{
			s_cache.Clear();
			s_root = null;
		}
	}
}
