/*
 * Shows the saved credit count, formatted with the localization culture. It refreshes at Start, on
 * each localization event and whenever UpdateCredits is called, as ChallengePanel.AddCredits does.
 * It subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

[RequireComponent(typeof(Text))]
public class CreditsText : MonoBehaviour
{
    // --------------------------------------------------------
    // Properties
    // --------------------------------------------------------
    public string text
    {
        get
        {
            return txt.text;
        }

        set
        {
            txt.text = value;
        }
    }

    // --------------------------------------------------------
    // Reference Variables
    // --------------------------------------------------------
    private Text txt;

    void Awake() {
        txt = GetComponent<Text>();
    }

    void OnDestroy() {
        // Unsubscribing keeps the localization event from calling into a destroyed object.
        LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }

    // Use this for initialization
    void Start()
    {
        LocalizationManager.OnLocalizeEvent += OnLocalize;
        UpdateCredits();
    }

    public void UpdateCredits()
    {
        // Fetched here as well as in Awake, since UpdateCredits can be called before Awake has
        // run.
        if (txt == null) {
            txt = GetComponent<Text>();
        }

        // "N0" formats with group separators and no decimals, for example 12345 as "12,345" in an
        // English culture.
        txt.text = PlayerPrefsObject.credits().ToString("N0", LocalizationHelper.cultureInfo);
    }

    void OnLocalize() {
        UpdateCredits();
    }
}
