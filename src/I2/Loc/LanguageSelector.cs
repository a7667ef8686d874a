/*
 * Each time it is enabled, turns on the Toggle of each child SetLanguage only where that child's
 * language equals the current localization language.
 */
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class LanguageSelector : MonoBehaviour
    {
        protected SetLanguage[] languages;
        Toggle toggle;

        protected virtual void OnEnable()
        {
            languages = GetComponentsInChildren<SetLanguage>();

            if (languages.Length > 0)
            {
                foreach (SetLanguage language in languages)
                {
                    // Each child SetLanguage needs a Toggle on the same object.
                    toggle = language.GetComponent<Toggle>();
                    toggle.isOn = language._Language == LocalizationManager.CurrentLanguage;
                }
            }
        }
    }
}
