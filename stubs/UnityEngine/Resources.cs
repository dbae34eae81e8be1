// Engine stand-in: Resources loads from the project's Resources folder (StandIn.Settings.ResourcesPath)
// and from the assets a test registers; StandIn.Assets reads each file by its extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			Object found;
			if (cache.TryGetValue(key, out found) && found) return found;
			found = Assets.Load(Settings.ResourcesPath, path, type);
			if (found != null) cache[key] = found;
			return found;
		}

		/// <summary>Every asset under the folder (or the file) at path.</summary>
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			// The names are sorted, so assets come back ordered by path, with test-registered ones
			// merged in; Unity documents no order for LoadAll.
			var names = new SortedSet<string>(Assets.Registered(path));
			string dir = Path.Combine(Settings.ResourcesPath, path);
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				{
					string rel = f.Substring(Settings.ResourcesPath.Length).TrimStart('/');
					names.Add(Path.Combine(Path.GetDirectoryName(rel), Path.GetFileNameWithoutExtension(rel)));
				}
			else names.Add(path);
			return names.Select(n => Load(n, type)).Where(o => o != null).ToArray();
		}

		internal static void Reset()
		{
			cache.Clear();
			Assets.Reset();
		}
	}
}
