// Stand-in for I2 Localization's LocalizationManager (I2.Loc): keeps the current language and its code
// for a small table of languages and raises OnLocalizeEvent when the language changes. No translation
// table ships, so term look-ups miss and callers fall back to the key.
namespace I2.Loc
{
	public static class LocalizationManager
	{
		public delegate void OnLocalizeCallback();

		public static event OnLocalizeCallback OnLocalizeEvent;

		static readonly string[,] languages =
		{
			{ "English", "en" }, { "Spanish", "es" }, { "Portuguese", "pt" }, { "French", "fr" },
			{ "German", "de" }, { "Italian", "it" }, { "Russian", "ru" }, { "Chinese", "zh" },
			{ "Japanese", "ja" }, { "Korean", "ko" }, { "Turkish", "tr" }, { "Arabic", "ar" }
		};

		static int current;

		public static string CurrentLanguage
		{
			get { return languages[current, 0]; }
			set { SetLanguage(value, 0); }
		}

		public static string CurrentLanguageCode
		{
			get { return languages[current, 1]; }
			set { SetLanguage(value, 1); }
		}

		public static bool TryGetTermTranslation(string Term, out string Translation)
		{
			Translation = null;
			return false;
		}

		// Switches to the language whose name (column 0) or code (column 1) is given; unknown ones are
		// ignored.
		static void SetLanguage(string value, int column)
		{
			for (int i = 0; i < languages.GetLength(0); i++)
			{
				if (languages[i, column] == value && i != current)
				{
					current = i;
					if (OnLocalizeEvent != null)
					{
						OnLocalizeEvent();
					}
					return;
				}
			}
		}
	}
}
