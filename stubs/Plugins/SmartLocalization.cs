// Stand-in for the SmartLocalization plugin, written from its callers. LanguageManager serves the
// texts of one language at a time from the Resources folder, one file a language:
// Localization/<culture code>.txt (zh-CN, zh-TW, en, ja ...), one "key=value" a line, '#' starts
// a comment. A language is supported when its file is there.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public readonly string languageCode;
		public readonly string englishName;

		public SmartCultureInfo(string languageCode, string englishName)
		{
			this.languageCode = languageCode;
			this.englishName = englishName;
		}

		public override string ToString() { return englishName + " (" + languageCode + ")"; }
	}

	public class LanguageManager
	{
		const string Folder = "Localization/";
		static LanguageManager instance;
		readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		/// <summary>Logs each language loaded and each key asked for that the language lacks.</summary>
		public bool VerboseLogging;

		public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }

		/// <summary>The culture of the device's language (Application.systemLanguage) when there are texts for it; else null.</summary>
		public SmartCultureInfo GetDeviceCultureIfSupported()
		{
			SystemLanguage language = Application.systemLanguage;
			string code = CultureCode(language);
			return code != null && Read(code) != null ? new SmartCultureInfo(code, language.ToString()) : null;
		}

		public void ChangeLanguage(SmartCultureInfo culture) { ChangeLanguage(culture.languageCode); }

		/// <summary>Loads the texts of the language; a language without texts leaves the current one.</summary>
		public void ChangeLanguage(string languageCode)
		{
			string file = Read(languageCode);
			if (file == null)
			{
				Debug.LogError("SmartLocalization: no texts for language " + languageCode);
				return;
			}
			texts.Clear();
			foreach (string line in file.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#"))
					texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
			if (VerboseLogging) Debug.Log("SmartLocalization: language " + languageCode + " loaded, " + texts.Count + " texts");
		}

		/// <summary>The text of key in the current language; null when it has none.</summary>
		public string GetTextValue(string key)
		{
			string value;
			if (texts.TryGetValue(key, out value)) return value;
			if (VerboseLogging) Debug.LogWarning("SmartLocalization: no text for key " + key);
			return null;
		}

		static string Read(string code)
		{
			var asset = Resources.Load<TextAsset>(Folder + code);
			return asset == null ? null : asset.text;
		}

		/// <summary>The culture code of a system language: zh-CN or zh-TW for Chinese, else the neutral culture of that English name.</summary>
		static string CultureCode(SystemLanguage language)
		{
			switch (language)
			{
				case SystemLanguage.Chinese:
				case SystemLanguage.ChineseSimplified: return "zh-CN";
				case SystemLanguage.ChineseTraditional: return "zh-TW";
			}
			CultureInfo culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(c => c.EnglishName == language.ToString());
			return culture == null ? null : culture.Name;
		}
	}
}
