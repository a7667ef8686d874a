// Stand-in for I2 Localization's SetLanguage component (I2.Loc): ApplyLanguage switches the current
// language to _Language (LocalizationManager raises OnLocalizeEvent).
using UnityEngine;

namespace I2.Loc
{
	public class SetLanguage : MonoBehaviour
	{
		public string _Language;

		public void ApplyLanguage()
		{
			LocalizationManager.CurrentLanguage = _Language;
		}
	}
}
