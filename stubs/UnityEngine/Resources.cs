// Stand-in for Unity's Resources and TextAsset: reads the folder "Resources" beside the program; .bytes and .txt files come back as TextAsset, anything else as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
		public byte[] bytes => (byte[])data.Clone();
		public string text => Encoding.UTF8.GetString(data);
	}

	public static class Resources
	{
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		static TextAsset Read(string file) =>
			new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));

		// Art that the level being built gives in place of the absent art (a blank Texture2D where a
		// script needs one); forgotten when the next level begins.
		static readonly Dictionary<string, Object> provided = new Dictionary<string, Object>();
		public static void Provide(string path, Object asset) => provided[path] = asset;
		internal static void ForgetProvided() => provided.Clear();

		public static Object Load(string path)
		{
			if (provided.TryGetValue(path, out Object asset)) return asset;
			foreach (string ext in new[] { ".bytes", ".txt" })
			{
				string file = Path.Combine(Root, path + ext);
				if (File.Exists(file)) return Read(file);
			}
			return null;
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object => Load(path) as T;

		// Every TextAsset in the folder, ordered by file name.
		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(Root, path);
			List<Object> found = new List<Object>();
			if (Directory.Exists(dir))
			{
				List<string> files = new List<string>(Directory.GetFiles(dir));
				files.Sort(StringComparer.Ordinal);
				foreach (string f in files)
					if (f.EndsWith(".bytes") || f.EndsWith(".txt")) found.Add(Read(f));
			}
			return found.ToArray();
		}

		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Object o in LoadAll(path))
				if (type.IsInstanceOfType(o)) found.Add(o);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static void UnloadUnusedAssets() { }
	}
}
