// Stand-in for I2 Localization's Localize component (I2.Loc): the term modifications, and the main
// translation it publishes whenever it localizes (when enabled and at every language change): its
// term translated for the current language, or the term itself when the table has none.
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public enum TermModification { DontModify, ToUpper, ToLower, ToUpperFirst, ToTitle }

		public static string MainTranslation;

		public string Term;

		void OnEnable()
		{
			LocalizationManager.OnLocalizeEvent += OnLocalize;
			OnLocalize();
		}

		void OnDisable()
		{
			LocalizationManager.OnLocalizeEvent -= OnLocalize;
		}

		void OnLocalize()
		{
			if (!LocalizationManager.TryGetTermTranslation(Term, out MainTranslation))
			{
				MainTranslation = Term;
			}
		}
	}
}
