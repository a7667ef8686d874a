/*
 * UI panel for the active challenge. Show recomputes the challenge's price and reward, displays
 * them along with the race number, and enables the credits button only when saved credits cover
 * the price. Button and rewarded-video handlers start the challenge in Compete or Practice mode
 * through the manager and log an analytics event. Credits are kept through PlayerPrefsObject and
 * shown by CreditsText. Init must run first, because Show and Hide use challengeManager and fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengePanel : MonoBehaviour
{
    #region Inspector Members
    public AudioSource creditsSound;

    public CreditsText creditsText;
    public Button creditsButton;
    public Button practiceButton;
    public Text rewardText;
    public Text priceText;
    public RewardedVideoButton rewardedVideoButton;
    public Text numberText;

    #endregion

    #region Private Members
    Fade fade;
    #endregion

    #region Properties

    /// <summary>
    /// False when there is no active challenge. Otherwise saved credits are compared with
    /// leveledPrice: 150 credits against a price of 200 gives false.
    /// </summary>
    public bool hasCredits
    {
        get
        {
            if (challengeManager.active)
            {
                int credits = PlayerPrefsObject.credits();
                return credits >= challengeManager.active.leveledPrice;
            }
            return false;
        }
    }

    public ChallengeManager challengeManager {
        get;
        private set;
    }
    #endregion

    public void Init(ChallengeManager challengeManager) {
        this.challengeManager = challengeManager;
        fade = GetComponent<Fade>();
    }

    public void Hide(bool fading = false) {
        // The button state is also refreshed on Hide.
        creditsButton.interactable = hasCredits;
        if (fading) fade.FadeOut();
        else this.Activate(false);
    }

    public void Show(bool fading = false)
    {
        if (fading) fade.FadeIn();
        else this.Activate(true);

        // Prices are recomputed on every Show because they depend on the saved level and the
        // player's car class; hasCredits reads the new leveledPrice.
        challengeManager.active.ComputePriceAndRewards();
        creditsButton.interactable = hasCredits;

        rewardText.text = challengeManager.active.leveledReward.ToString("N0", LocalizationHelper.cultureInfo);
        priceText.text = challengeManager.active.leveledPrice.ToString("N0", LocalizationHelper.cultureInfo);

        if (challengeManager.active.type == Challenge.ChallengeType.Race)
        {
            // index is 0-based, so index 1 of 3 races shows as "2/3".
            numberText.text = string.Format("{0}/{1}", challengeManager.active.index + 1, challengeManager.challengeRaceCount);
        }
        else
        {
            numberText.text = string.Empty;
        }
    }

    public void ExitButton_OnClick() 
    {
        // The manager's Exit runs first so that any credits are added before the panel fades out.
        challengeManager.Exit();
        Hide(true);
    }

    void DiscountCredits(int value)
    {
        // Passes a negative value to AddCredits. This method does not check the balance;
        // CreditsButton_OnClick checks hasCredits before calling it.
        AddCredits(-value);
    }

    public void AddCredits(int value)
    {
        int credits = PlayerPrefsObject.credits() + value;
        PlayerPrefsObject.credits(credits);
        creditsText.UpdateCredits();

        // The sound is not restarted if it is already playing.
        if (!creditsSound.isPlaying)
        {
            creditsSound.Play();
        }
    }

    public void CreditsButton_OnClick()
    {
        if (!challengeManager.active) return;

        if (!hasCredits) return;
        // Credits are taken before the challenge starts.
        DiscountCredits(challengeManager.active.leveledPrice);
        PlayChallenge(Challenge.ChallengePlayMode.Compete);

        // Logging after PlayChallenge still works, because the manager's Play does not clear
        // active.
        GAManager.LogEvent("challenge", "credits", challengeManager.active.name.ToLower());
    }

    public void OnRewardedVideoButtonEvent(RewardedVideoButton button, bool success)
    {
        // Events from other buttons or from videos that did not complete are ignored.
        if (button != rewardedVideoButton || !success) return;
        PlayChallenge(Challenge.ChallengePlayMode.Compete);
        AdManager.LoadIntestitial();

        GAManager.LogEvent("challenge", "rewarded_video",  challengeManager.active.name.ToLower());
    }

    public void PlayButton_OnClick() 
    {
        // Starts Compete mode without charging or checking credits.
        PlayChallenge(Challenge.ChallengePlayMode.Compete);
        GAManager.LogEvent("challenge", "play", challengeManager.active.name.ToLower());
    }

    public void PracticeButton_OnClick() 
    {
        PlayChallenge(Challenge.ChallengePlayMode.Practice);
        GAManager.LogEvent("challenge", "practice", challengeManager.active.name.ToLower());
    }

    void PlayChallenge(Challenge.ChallengePlayMode playMode) 
    {
        if (!challengeManager.active) return;

        challengeManager.Play(playMode);
        // Hides without fading, so the panel is turned off at once.
        Hide();
    }

    public void ShowAd()
    {
        AdManager.ShowScheduledAd();
    }
}
