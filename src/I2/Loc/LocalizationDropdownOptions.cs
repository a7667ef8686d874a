/*
 * Keeps a Dropdown's option texts translated. The first time it runs, it saves the original option
 * texts as term keys. On enable and on every localize event, it rebuilds all options by
 * translating those keys with the term modifier, then restores the old selected index if that
 * index still fits. Unsubscribing on disable stops a disabled dropdown from being rebuilt.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace I2.Loc
{
    [RequireComponent(typeof(Dropdown))]
    public class LocalizationDropdownOptions : MonoBehaviour
    {
        public Localize.TermModification modifier;

        protected List<string> optionKeys;
        protected Dropdown dropdown;

        protected virtual void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += LocalizationDropdownOptions_OnModifyLocalization;
            LocalizationDropdownOptions_OnModifyLocalization();
        }

        protected virtual void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= LocalizationDropdownOptions_OnModifyLocalization;
        }

        public virtual void LocalizationDropdownOptions_OnModifyLocalization()
        {
            {
                // Returns early while the main translation is null or empty, before anything is
                // cached, so the keys are captured later.
                if (string.IsNullOrEmpty(I2.Loc.Localize.MainTranslation))
                    return;
                if (dropdown == null)
                {
                    dropdown = GetComponent<Dropdown>();

                    // Keys are read once, from the texts set in the designer, so later rebuilds
                    // never treat translated text as a key.
                    optionKeys = new List<string>();

                    foreach (Dropdown.OptionData option in dropdown.options)
                    {
                        optionKeys.Add(option.text);
                    }
                }

                var translation = string.Empty;
                var oldIndex = dropdown.value;
                
                dropdown.ClearOptions();

                foreach (string option in optionKeys)
                {
                    translation = LocalizationHelper.GetTermTranslation(option, modifier);
                    dropdown.options.Add(new Dropdown.OptionData(translation));
                }
                
                dropdown.RefreshShownValue();
                
                // Example: the old index 2 is kept when three options exist; if only two exist,
                // the value becomes -1.
                if (oldIndex < dropdown.options.Count)
                {
                    dropdown.value = oldIndex;
                }
                else
                {
                    dropdown.value = -1;
                }
            }
        }
    }
}
