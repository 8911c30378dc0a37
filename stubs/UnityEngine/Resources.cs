// Stand-in of the Unity engine (UnityEngine): Resources (files under Runtime.resourcesPath) and the assets it gives: TextAsset, Texture, Texture2D, RenderTexture, Font, Shader, Material, Mesh.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// A file's type comes from its extension: .png/.jpg Texture2D, .ttf/.otf Font, .prefab GameObject, anything else TextAsset.
	// A .prefab file lists, one a line, the UnityEngine components of the object (e.g. ParticleSystem).
	public static class Resources
	{
		static string indexed;                                  // the folder the index was made of
		static Dictionary<string, List<string>> files;          // path without extension -> files
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// null when no file of that type is there, as in Unity. The object's name is the path, e.g. "Roboto/A".
		public static Object Load(string path, System.Type systemTypeInstance)
		{
			List<string> found;
			if (!Index().TryGetValue(path, out found))
				return null;
			foreach (string file in found)
				if (systemTypeInstance.IsAssignableFrom(TypeOf(file)))
					return Get(file, path);
			return null;
		}

		// Every asset of that type in the folder and below; each named by its file name without extension.
		public static Object[] LoadAll(string path, System.Type systemTypeInstance)
		{
			string prefix = path.TrimEnd('/') + "/";
			List<Object> all = new List<Object>();
			foreach (KeyValuePair<string, List<string>> e in Index())
				if (e.Key.StartsWith(prefix, System.StringComparison.Ordinal))
					foreach (string file in e.Value)
						if (systemTypeInstance.IsAssignableFrom(TypeOf(file)))
							all.Add(Get(file, Path.GetFileNameWithoutExtension(file)));
			return all.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> e in new List<KeyValuePair<string, Object>>(loaded))
				if (ReferenceEquals(e.Value, assetToUnload))
					loaded.Remove(e.Key);
		}

		internal static void Reset()
		{
			indexed = null;
			files = null;
			loaded.Clear();
			Shader.found.Clear();
		}

		static Dictionary<string, List<string>> Index()
		{
			if (files != null && indexed == Runtime.resourcesPath)
				return files;
			indexed = Runtime.resourcesPath;
			files = new Dictionary<string, List<string>>();
			if (indexed != null && Directory.Exists(indexed))
				foreach (string file in Directory.GetFiles(indexed, "*", SearchOption.AllDirectories))
				{
					string rel = Path.GetRelativePath(indexed, file).Replace('\\', '/');
					string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					if (!files.ContainsKey(key))
						files[key] = new List<string>();
					files[key].Add(file);
				}
			return files;
		}

		static System.Type TypeOf(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
					return typeof(Texture2D);
				case ".ttf":
				case ".otf":
					return typeof(Font);
				case ".prefab":
					return typeof(GameObject);
				default:
					return typeof(TextAsset);
			}
		}

		// The same object for the same file and name on every load, as Unity keeps loaded assets.
		static Object Get(string file, string name)
		{
			string key = file + "|" + name;
			Object obj;
			if (!loaded.TryGetValue(key, out obj))
			{
				obj = Read(file);
				obj.name = name;
				loaded[key] = obj;
			}
			return obj;
		}

		static Object Read(string file)
		{
			System.Type type = TypeOf(file);
			if (type == typeof(Texture2D))
			{
				Texture2D tex = new Texture2D();
				byte[] head = new byte[24];
				using (FileStream s = File.OpenRead(file))
					s.ReadExactly(head, 0, (int)System.Math.Min(head.Length, s.Length));
				if (head[1] == 'P' && head[2] == 'N' && head[3] == 'G')   // IHDR: width, height big-endian
				{
					tex.width = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
					tex.height = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
				}
				return tex;
			}
			if (type == typeof(Font))
				return new Font();
			if (type == typeof(GameObject))
			{
				GameObject go = new GameObject(true);
				foreach (string line in File.ReadAllLines(file))
					if (line.Trim().Length > 0)
						go.AddComponent(typeof(Object).Assembly.GetType("UnityEngine." + line.Trim(), true));
				return go;
			}
			return new TextAsset { bytes = File.ReadAllBytes(file) };
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
	}

	public class RenderTexture : Texture
	{
	}

	public class Font : Object
	{
	}

	public class Shader : Object
	{
		internal static Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		// Any name is found (there are no shader files): the same Shader for the same name.
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s))
				found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;

		public Shader shader { get; set; }

		public Texture mainTexture { get; set; }

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			shader = source.shader;
			mainTexture = source.mainTexture;
		}

		/// <summary>
		/// Only _MainTex is kept here; Unity stores a texture under any property name.
		/// </summary>
		public void SetTexture(string propertyName, Texture texture)
		{
			if (propertyName == "_MainTex")
				mainTexture = texture;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }

		public int[] triangles { get; set; }

		public Vector2[] uv { get; set; }

		/// <summary>
		/// Does nothing here; Unity computes the vertex normals from the triangles.
		/// </summary>
		public void RecalculateNormals()
		{
		}
	}
}
