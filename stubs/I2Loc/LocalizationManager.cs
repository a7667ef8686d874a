// Stand-in for I2 Localization's LocalizationManager (I2.Loc): keeps the current language and its code
// for a small table of languages, remembers the chosen one in PlayerPrefs and takes it back at its first
// use, raises OnLocalizeEvent when the language changes, and looks terms up for the current language
// in the term table (Resources/I2Languages.json: term, then language, then text).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public delegate void OnLocalizeCallback();

		public static event OnLocalizeCallback OnLocalizeEvent;

		const string LanguagePrefsKey = "I2 Language";

		static readonly string[,] languages =
		{
			{ "English", "en" }, { "Spanish", "es" }, { "Portuguese", "pt" }, { "French", "fr" },
			{ "German", "de" }, { "Italian", "it" }, { "Russian", "ru" }, { "Chinese", "zh" },
			{ "Japanese", "ja" }, { "Korean", "ko" }, { "Turkish", "tr" }, { "Arabic", "ar" }
		};

		static Dictionary<string, Dictionary<string, string>> terms;
		static int current = -1;

		public static string CurrentLanguage
		{
			get { return languages[Current, 0]; }
			set { SetLanguage(value, 0); }
		}

		public static string CurrentLanguageCode
		{
			get { return languages[Current, 1]; }
			set { SetLanguage(value, 1); }
		}

		// The saved language, taken back at the first use; English when none is saved.
		static int Current
		{
			get
			{
				if (current < 0) current = Mathf.Max(0, IndexOf(PlayerPrefs.GetString(LanguagePrefsKey, ""), 0));
				return current;
			}
		}

		// stand-in only: a new app start, which takes the language back from the saved prefs
		internal static void Restart()
		{
			current = -1;
		}

		public static bool TryGetTermTranslation(string Term, out string Translation)
		{
			if (terms == null)
			{
				terms = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>("I2Languages").text);
			}
			Dictionary<string, string> translations;
			Translation = null;
			return Term != null && terms.TryGetValue(Term, out translations) && translations.TryGetValue(CurrentLanguage, out Translation);
		}

		static int IndexOf(string value, int column)
		{
			for (int i = 0; i < languages.GetLength(0); i++)
			{
				if (languages[i, column] == value)
				{
					return i;
				}
			}
			return -1;
		}

		// Switches to the language whose name (column 0) or code (column 1) is given and saves it;
		// unknown ones are ignored.
		static void SetLanguage(string value, int column)
		{
			int i = IndexOf(value, column);
			if (i < 0 || i == Current)
			{
				return;
			}
			current = i;
			PlayerPrefs.SetString(LanguagePrefsKey, languages[i, 0]);
			if (OnLocalizeEvent != null)
			{
				OnLocalizeEvent();
			}
		}
	}
}
