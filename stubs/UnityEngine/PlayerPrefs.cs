// Engine stand-in: PlayerPrefs kept in a file under the data root (written by Save, and when the
// app quits or goes to the background).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string FilePath { get { return Path.Combine(Settings.DataRoot, "playerprefs.txt"); } }

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void SetInt(string key, int value) { values[key] = "i" + value.ToString(CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { values[key] = "s" + value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int i;
			return values.TryGetValue(key, out v) && v[0] == 'i' && int.TryParse(v.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
		}
		public static string GetString(string key, string defaultValue)
		{
			string v;
			return values.TryGetValue(key, out v) && v[0] == 's' ? v.Substring(1) : defaultValue;
		}

		/// <summary>
		/// Unlike Unity, which keeps prefs in a platform store such as the Windows registry or a
		/// macOS plist, this stub writes one "key&lt;tab&gt;value" line per key to a text file,
		/// escaping backslash, tab and line breaks so each entry stays on its own line.
		/// </summary>
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var pair in values) sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			Directory.CreateDirectory(Settings.DataRoot);
			File.WriteAllText(FilePath, sb.ToString());
		}

		/// <summary>Drops what was not saved and reads the file again (a new run of the app).</summary>
		internal static void Reload()
		{
			values = new Dictionary<string, string>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
