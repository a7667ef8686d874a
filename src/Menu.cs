/*
 * Runs the main menu: Awake resets its panels, shows the loading panel and additively loads
 * GarageScene, hiding the panel once that scene reports loaded. Start sets the gift and update
 * buttons from saved state. The public handlers hide the banner ad, then start a game mode or open
 * the garage. Rewarded-video callbacks add credits or disable ads only on success and only for
 * their own button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {

	[Header("Rewarded Videos")]
    [Space(5)]
    public RewardedVideoButton creditsRewardedVideoButton;
	public RewardedVideoButton removeAdsRewardedVideoButton;

	[Header("Gift")]
    [Space(5)]
    public UnityEngine.UI.Button giftButton;

	public RateUsModal rateUsModal;
	public CreditsText creditsText;
	public AudioSource creditsSound;
	public OptionsPanel optionsPanel;
	public RectTransform updateVersionButton;

	private GameSettings.CarGameSetting nextGiftCarSetting;

	void Awake(){
		rateUsModal.Close();
		optionsPanel.Close();
		GameObjectHelper.Activate(updateVersionButton, false);

		LoadingPanel.Show(1f);

		// A default GarageScene is stored before the additive load; GoToGarage later replaces it
		// with one carrying mode and play or gift settings.
		AppConst.garageScene = new GarageScene();
		// Subscribed before LoadScene so the GarageScene load event is caught; the handler
		// unsubscribes itself.
		SceneManager.sceneLoaded += OnGarageAdditiveSceneLoaded;
        SceneManager.LoadScene("GarageScene", LoadSceneMode.Additive);
	}

	void Start(){
		GAManager.LogScreen("screen_menu");

		// The gift button appears only when a next locked car setting is found for the current
		// credits.
		nextGiftCarSetting = GameSettings.GetNextLockCarSettings(true, true, PlayerPrefsObject.credits(), 0, null);
		if(nextGiftCarSetting != null)
			GameObjectHelper.Activate(giftButton, true);
		else
			GameObjectHelper.Activate(giftButton, false);

		// Awake hid the update button; it is shown again only when project data says this is not
		// the last version.
		if(!AppConst.projectData.isLastVersion)
			GameObjectHelper.Activate(updateVersionButton, true);
			
		AdManager.LoadOrShowBanner();
	}

	void OnGarageAdditiveSceneLoaded(Scene scene, LoadSceneMode mode){
		// Filters on name and Additive mode, since sceneLoaded fires for every scene loaded while
		// subscribed.
		if (scene.name == "GarageScene" && mode == LoadSceneMode.Additive) {

			LoadingPanel.Hide();
			SceneManager.sceneLoaded -= OnGarageAdditiveSceneLoaded;
		
			if(PlayerPrefsObject.showRateUs(5))
				rateUsModal.Show();
		}
    }

	public void Quit(){
		CommonHelper.Quit();
	}

	public void PlayPoliceMode(){
		AdManager.HideOrDestroyBanner();
		
		// Without a police car the garage opens in Police mode with play set, instead of starting
		// the game.
		if(GameSettings.HasPoliceCar())
			GameScene.LoadSceneAsync(AppConst.GameMode.Police);
		else
			GoToGarage(Garage.GarageMode.Police, AppConst.GameMode.Police);
    }

	public void PlayThiefMode(){
		AdManager.HideOrDestroyBanner();
		
		if(GameSettings.HasCivilCar())
			GameScene.LoadSceneAsync(AppConst.GameMode.Thief);
		else
			GoToGarage(Garage.GarageMode.Civil, AppConst.GameMode.Thief);
	}

	public void PlayChallengeMode(){
		AdManager.HideOrDestroyBanner();
		
		if(GameSettings.HasCar())
			GameScene.LoadSceneAsync(AppConst.GameMode.Challenge);
		else
			GoToGarage(Garage.GarageMode.Normal, AppConst.GameMode.Challenge);
	}

    public void PlayMultiplayerMode() {
        AdManager.HideOrDestroyBanner();

        if(GameSettings.HasCar())
			GameScene.LoadSceneAsync(AppConst.GameMode.Multiplayer);
		else
			GoToGarage(Garage.GarageMode.Normal, AppConst.GameMode.Multiplayer);
    }

    public void GoToGarage(){
		GoToGarage(Garage.GarageMode.Normal, AppConst.GameMode.None);
    }

	public void GoToGarageToGift() {
		GoToGarage(Garage.GarageMode.Normal, AppConst.GameMode.None, true);
    }

	public void ShowOptionsPanel(){
		optionsPanel.Show();
	}

	void GoToGarage(Garage.GarageMode garageMode, AppConst.GameMode gameMode, bool toGift = false){
		AdManager.HideOrDestroyBanner();
		// GameMode.None opens the garage carrying toGift; any other mode sets play and the game
		// mode instead, and toGift is not passed.
		if(gameMode == AppConst.GameMode.None)
			AppConst.garageScene = new GarageScene() {garageMode = garageMode, toGift = toGift};
		else
			AppConst.garageScene = new GarageScene() {garageMode = garageMode, play = true, gameMode = gameMode};
		AppConst.garageScene.LoadSceneAsync(true);
	}

	public void UpdateVersion() {
		GAManager.LogEvent("update_version", "update_version_click");
		CommonHelper.OpenURL(CommonHelper.googlePlayStoreAppDeepLink);
	}

	public void RateUs() {
		rateUsModal.Show();
	}

	public void FBShareLink() {
		FacebookManager.LoginAndShareLink(AppConst.projectData.fb_share_link_url);
	}

	public void PlayFeatures(){
		string featuresLink = AppConst.projectData.features_youtube_link;
		// The deep link, when present, takes precedence over the plain link; if both are empty
		// nothing opens.
		if(!SystemHelper.IsNullOrEmpty(AppConst.projectData.features_youtube_deep_link))
			featuresLink = AppConst.projectData.features_youtube_deep_link;
		if(!SystemHelper.IsNullOrEmpty(featuresLink)){
			CommonHelper.OpenURL(featuresLink);
		}
	}

	void AddCredits(int value){
		int credits = PlayerPrefsObject.credits() + value;
		PlayerPrefsObject.credits(credits);
		creditsText.UpdateCredits();
		// The sound starts only if not already playing, so back-to-back rewards don't restart it.
		if(!creditsSound.isPlaying)
			creditsSound.Play();
	}

	public void OnCreditsRewardedVideoButtonEvent(RewardedVideoButton button, bool success){
		// Each reward handler ignores events from other buttons, and an unsuccessful video changes
		// nothing.
		if(button != creditsRewardedVideoButton)
			return;
		if(success){
			AddCredits(GameSettings.creditsByRewardedVideo);
			GAManager.LogEvent("credits_rewarded_video", "credits_rewarded_video_click");
		}
	}

	public void OnRemoveAdsRewardedVideoButtonEvent(RewardedVideoButton button, bool success){
		if(button != removeAdsRewardedVideoButton)
			return;
		if(success){
			AdManager.disabledAds = true;
			GAManager.LogEvent("ads_rewarded_video", "ads_rewarded_video_click");
		}
	}
}
