// Stand-in for I2 Localization's GoogleTranslation (I2.Loc): the letter-case helpers only.
using System.Globalization;

namespace I2.Loc
{
	public static class GoogleTranslation
	{
		// "hELLO wORLD" -> "Hello world"
		public static string UppercaseFirst(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return string.Empty;
			}
			string lower = s.ToLower();
			return char.ToUpper(lower[0]) + lower.Substring(1);
		}

		// "hELLO wORLD" -> "Hello World"
		public static string TitleCase(string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return string.Empty;
			}
			return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(s.ToLower());
		}
	}
}
