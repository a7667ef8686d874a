/*
 * Tests the menu scene by driving the scene manager and stepping frames through the GameTest base.
 * MenuGameTest builds the menu's objects by hand and wires their events as the scene does.
 * OpenMenuOnLoad registers a scene-loaded callback, so every LoadMenu rebuilds the menu and
 * records the state of the boot loading panel at that moment. Restart destroys every live object
 * and drops cached prefs and localization state, while saved prefs stay, so tests can check what
 * survives a new session. Dispose resets the static flags the tests set, so the next test does not
 * see them.
 */
using System;
using System.IO;
using System.Linq;
using Firebase.Database;
using GoogleMobileAds.Api;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu scene's objects and the static state the menu and services keep between scenes.</summary>
public abstract class MenuGameTest : GameTest, IDisposable
{
	/// <summary>
	/// Set only by the scene-loaded callback in OpenMenuOnLoad, so it stays null until MenuScene
	/// has loaded in the current test.
	/// </summary>
	protected Menu menu;
	/// <summary>
	/// Overwritten on every menu load: true only if the loading panel was active and its bar was
	/// full (fillAmount 1) when MenuScene arrived.
	/// </summary>
	protected bool panelShownOnMenuAwake;

	/// <summary>
	/// Resets the statics the menu tests change, then runs the base disposal.
	/// </summary>
	public new void Dispose()
	{
		AdManager.disabledAds = false;
		Localize.MainTranslation = null;
		FirebaseDatabase.DocumentPath = null;
		EngineLoop.quitRequested = false;
		base.Dispose();
	}

	/// <summary>
	/// SetParent with worldPositionStays false keeps local values, and parenting is what lets
	/// Control find the child by name.
	/// </summary>
	protected static T New<T>(string name, Component parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// <summary>A new app session: objects and cached prefs are gone, the saved prefs stay.</summary>
	protected static void Restart()
	{
		// The list is copied before the loop, so destroying objects cannot change the collection
		// being walked.
		foreach (GameObject go in GameObject.live.ToArray()) UnityEngine.Object.DestroyNow(go);
		// Only cached pref values go here; the saved ones are read again on next use, which is how
		// the options and language tests see persisted choices.
		PlayerPrefsObject.Reset();
		LocalizationManager.Restart();
	}

	/// <summary>
	/// The handler runs on every value change, whether the toggle turns on or off.
	/// </summary>
	static Toggle Toggle(Component parent, string name, UnityEngine.Events.UnityAction<bool> handler)
	{
		Toggle toggle = New<Toggle>(name, parent);
		toggle.onValueChanged.AddListener(handler);
		return toggle;
	}

	/// <summary>The options panel as the menu scene holds it, its controls wired to its handlers.</summary>
	protected static OptionsPanel BuildOptions()
	{
		return Build<OptionsPanel>("OptionsPanel", p =>
		{
			p.volumeSlider = New<Slider>("Volume", p);
			p.volumeSlider.onValueChanged.AddListener(p.OnVolumeSliderChangeValue);
			p.fogToggle = Toggle(p, "Fog", p.SetFog);
			p.shadowsToggle = Toggle(p, "Shadows", p.SetShadows);
			p.mipmapsToggle = Toggle(p, "Mipmaps", p.SetMipmaps);
			p.fxToggle = Toggle(p, "FX", p.SetFX);
			// Option order matters: index 1 is Buttons, which the options test writes as
			// (int)SteeringMode.Buttons and reads back as 1.
			Dropdown steering = New<Dropdown>("Steering", p);
			steering.options.Add(new Dropdown.OptionData("Joystick"));
			steering.options.Add(new Dropdown.OptionData("Buttons"));
			steering.onValueChanged.AddListener(p.SetSteeringMode);
			steering.gameObject.AddComponent<SteeringModeUI>();
			// Localized option texts are upper-cased, which is why the Spanish case expects
			// JOYSTICK and BUTTONS.
			steering.gameObject.AddComponent<LocalizationDropdownOptions>().modifier = Localize.TermModification.ToUpper;
			// Each unit toggle records the unit it selects; the options test turns Kmh off and MPH
			// on and expects both states back after Restart.
			Toggle(p, "Kmh", p.KmhUnitToggle).gameObject.AddComponent<UnitUI>().unit = MathHelper.Unit.Kmh;
			Toggle(p, "MPH", p.MPHUnitToggle).gameObject.AddComponent<UnitUI>().unit = MathHelper.Unit.MPH;
		});
	}

	/// <summary>
	/// Transform.Find with a plain name searches direct children only, so the control must have
	/// been created with the panel as parent; a missing name gives null and GetComponent then
	/// throws.
	/// </summary>
	protected static T Control<T>(Component panel, string name) where T : Component
	{
		return panel.transform.Find(name).GetComponent<T>();
	}

	/// <summary>
	/// The modal and options panel are built first so the Menu's setup step can hold references to
	/// them; the other controls are root objects, not children of Menu.
	/// </summary>
	static Menu BuildMenu()
	{
		RateUsModal rateUs = Build<RateUsModal>("RateUsModal");
		OptionsPanel options = BuildOptions();
		Menu m = Build<Menu>("Menu", x =>
		{
			x.rateUsModal = rateUs;
			x.optionsPanel = options;
			x.giftButton = New<Button>("GiftButton");
			x.updateVersionButton = New<RectTransform>("UpdateVersionButton");
			x.creditsText = New<CreditsText>("Credits");
			x.creditsSound = x.gameObject.AddComponent<AudioSource>();
			x.creditsRewardedVideoButton = New<RewardedVideoButton>("CreditsVideoButton");
			x.removeAdsRewardedVideoButton = New<RewardedVideoButton>("RemoveAdsVideoButton");
		});
		// The scene wires both handlers to both buttons' events.
		foreach (RewardedVideoButton b in new[] { m.creditsRewardedVideoButton, m.removeAdsRewardedVideoButton })
		{
			// The rewarded video test checks that, despite this double wiring, the credits button
			// only pays and the remove-ads button only turns ads off.
			b.onRewardedVideoFinished.AddListener(m.OnCreditsRewardedVideoButtonEvent);
			b.onRewardedVideoFinished.AddListener(m.OnRemoveAdsRewardedVideoButtonEvent);
		}
		return m;
	}

	/// <summary>The boot scene's kept loading panel, and the menu's objects built whenever MenuScene loads.</summary>
	protected LoadingPanel OpenMenuOnLoad()
	{
		LoadingPanel panel = Build<LoadingPanel>("LoadingPanel", p => p.progressBarImage = p.gameObject.AddComponent<Image>());
		OnSceneLoaded((scene, mode) =>
		{
			// Other scenes, such as the garage that loads with the menu, pass through without
			// building anything.
			if (scene.name != MenuScene.sceneName) return;
			menu = BuildMenu();
			// Captures the panel at the instant MenuScene finishes loading; the open-menu test
			// expects it shown with a full bar here and hidden once loading completes.
			panelShownOnMenuAwake = panel.gameObject.activeSelf && panel.progressBarImage.fillAmount == 1f;
		});
		return panel;
	}

	protected void LoadMenu()
	{
		// Two frames let the load finish and the menu start, so callers can read menu directly
		// afterwards.
		SceneManager.LoadScene(MenuScene.sceneName);
		Frames(2);
	}

	protected static void Click(Component button)
	{
		// Fires the Button's click listeners directly, so the object needs a Button component.
		button.GetComponent<Button>().onClick.Invoke();
	}
}

public class MenuTests : MenuGameTest
{
	[Theory]
	[InlineData("v1.1", true, true)]
	[InlineData("V1.0", true, false)]
	[InlineData("v1.1", false, false)]
	public void VersionCheck_UpdateButtonOpensTheStoreOnlyForANewerServerVersion(string serverVersion, bool check, bool shown)
	{
		// A one-off database document holds the version-check flag and server version;
		// ProjectAppManager reads it under the project_data key during its init.
		string document = Path.GetTempFileName();
		File.WriteAllText(document, "{\"project_data\":{\"current_version_enable_check\":" + (check ? "true" : "false") + ",\"current_version\":\"" + serverVersion + "\"}}");
		FirebaseDatabase.DocumentPath = document;
		Build<ProjectAppManager>("Boot", a => a.firebaseDatabaseName = "project_data").OnAppManagerInitialized();
		// Deleted right after init, so the data must be read by then.
		File.Delete(document);
		OpenMenuOnLoad();
		LoadMenu();

		// v1.1 with the check on shows the button; V1.0 does not count as newer; with the check
		// off the button stays hidden even for v1.1.
		Assert.Equal(shown, menu.updateVersionButton.gameObject.activeSelf);
		// UpdateVersion itself opens the store link whether or not the button was shown.
		Assert.Contains("market://details?id=com.example.cargame", Printed(menu.UpdateVersion));
	}

	[Fact]
	public void OpenTheMenu_GarageBehindTheLoadingPanel_GiftAndBanner_RateUsOnEveryFifthLoad()
	{
		LoadingPanel panel = OpenMenuOnLoad();
		// Five loads in one test: the rate-us modal opens only on the fifth.
		for (int load = 1; load <= 5; load++)
		{
			LoadMenu();
			Assert.True(panelShownOnMenuAwake);
			Assert.False(panel.gameObject.activeSelf);
			Assert.True(SceneManager.GetSceneByName(GarageScene.sceneName).isLoaded);
			Assert.Equal(load == 5, menu.rateUsModal.gameObject.activeSelf);
		}
		Assert.False(menu.optionsPanel.gameObject.activeSelf);
		Assert.False(menu.updateVersionButton.gameObject.activeSelf);
		Assert.True(menu.giftButton.gameObject.activeSelf);
		// 10,000 is the starting credit count, formatted with English digit grouping.
		Assert.Equal("10,000", menu.creditsText.text);
		Assert.True(BannerView.IsShown);
	}

	// The gift button needs a locked car that costs more than the credits.
	// OpenTheMenu shows it for 10,000 credits.
	[Theory]
	[InlineData(60000, null)]
	[InlineData(50000, "Sports")]
	public void GiftButton_OnlyWhileALockedCarCostsMoreThanTheCredits(int credits, string unlocked)
	{
		// Both cases expect the gift button hidden: one with higher credits, the other with Sports
		// unlocked at lower credits.
		PlayerPrefsObject.credits(credits);
		if (unlocked != null) GameSettings.UnlockCar(unlocked);
		OpenMenuOnLoad();
		LoadMenu();

		Assert.False(menu.giftButton.gameObject.activeSelf);
	}

	[Theory]
	[InlineData("PlayPoliceMode", "police", "GameScene", AppConst.GameMode.Police, Garage.GarageMode.Normal)]
	[InlineData("PlayThiefMode", "police", "GarageScene", AppConst.GameMode.Thief, Garage.GarageMode.Civil)]
	[InlineData("PlayThiefMode", "civil", "GameScene", AppConst.GameMode.Thief, Garage.GarageMode.Normal)]
	[InlineData("PlayPoliceMode", null, "GarageScene", AppConst.GameMode.Police, Garage.GarageMode.Police)]
	[InlineData("PlayChallengeMode", "police", "GameScene", AppConst.GameMode.Challenge, Garage.GarageMode.Normal)]
	[InlineData("PlayMultiplayerMode", null, "GarageScene", AppConst.GameMode.Multiplayer, Garage.GarageMode.Normal)]
	public void PlayAMode_GameSceneWithAFittingCar_ElseTheGarageInPlayMode(string button, string selected, string scene, AppConst.GameMode mode, Garage.GarageMode garageMode)
	{
		// Police mode with a police car goes straight to the game. Thief mode with only a police
		// car opens the garage in civil mode. With no car selected, the garage opens in police
		// mode. Multiplayer opens the garage here.
		if (selected == "police") PlayerPrefsObject.selectedPoliceCar("PoliceSedan");
		if (selected == "civil") PlayerPrefsObject.selectedCivilCar("Hatchback");
		if (selected != null) PlayerPrefsObject.selectedCar(selected == "police" ? "PoliceSedan" : "Hatchback");
		OpenMenuOnLoad();
		LoadMenu();

		// Calls the public Menu method named in the case by reflection; an unknown name makes
		// GetMethod return null and Invoke throw.
		typeof(Menu).GetMethod(button).Invoke(menu, null);
		// The banner is hidden as soon as play is pressed, before the scene changes.
		Assert.False(BannerView.IsShown);
		Frames(4);

		Assert.Equal(scene, SceneManager.GetActiveScene().name);
		if (scene == GameScene.sceneName)
			Assert.Equal(mode, GameScene.gameMode);
		else
		{
			Assert.True(AppConst.garageScene.play);
			Assert.Equal(mode, AppConst.garageScene.gameMode);
			Assert.Equal(garageMode, AppConst.garageScene.garageMode);
		}
	}

	[Fact]
	public void MenuLinks_RateUsModal_Share_Features_Quit()
	{
		OpenMenuOnLoad();
		LoadMenu();
		bool rated = false;
		menu.rateUsModal.onRate.AddListener(() => rated = true);

		// Rating through the modal fires onRate, saves rateUsDone and closes the modal again.
		menu.RateUs();
		Assert.True(menu.rateUsModal.gameObject.activeSelf);
		Assert.Contains("market://details?id=com.example.cargame", Printed(menu.rateUsModal.Rate));
		Assert.True(rated && PlayerPrefsObject.rateUsDone());
		Assert.False(menu.rateUsModal.gameObject.activeSelf);

		menu.FBShareLink();
		// Sharing logs in to Facebook first.
		Assert.True(FacebookManager.isLoggedIn);

		// Features: the deep link wins, else the plain link, else nothing opens.
		AppConst.projectData.features_youtube_deep_link = "example-video://features";
		AppConst.projectData.features_youtube_link = "https://example.com/features";
		Assert.Equal("example-video://features", Printed(menu.PlayFeatures).Trim());
		AppConst.projectData.features_youtube_deep_link = "";
		Assert.Equal("https://example.com/features", Printed(menu.PlayFeatures).Trim());
		AppConst.projectData.features_youtube_link = "";
		// With both links empty, PlayFeatures prints nothing.
		Assert.Equal("", Printed(menu.PlayFeatures).Trim());

		menu.Quit();
		Assert.True(EngineLoop.quitRequested);
	}

	[Fact]
	public void MenuRewardedVideos_CreditsVideoPays_RemoveAdsVideoStopsAds_EachOnItsOwnButton()
	{
		OpenMenuOnLoad();
		LoadMenu();

		// The credits video pays 1,000: 10,000 becomes 11,000, shown as "11,000".
		Click(menu.creditsRewardedVideoButton);
		Assert.Equal(11000, PlayerPrefsObject.credits());
		Assert.Equal("11,000", menu.creditsText.text);
		Assert.True(menu.creditsSound.isPlaying);
		Assert.False(AdManager.disabledAds);

		Click(menu.removeAdsRewardedVideoButton);
		Assert.True(AdManager.disabledAds);
		Assert.False(BannerView.IsShown);
		// Removing ads pays nothing and hides the banner at once.
		Assert.Equal(11000, PlayerPrefsObject.credits());

		// With ads off a video reports failure: nothing is paid.
		Click(menu.creditsRewardedVideoButton);
		Assert.Equal(11000, PlayerPrefsObject.credits());
	}

	[Fact]
	public void Options_SavedAndShownAgain_GameManagerAppliesThem()
	{
		OpenMenuOnLoad();
		LoadMenu();
		menu.ShowOptionsPanel();
		OptionsPanel options = menu.optionsPanel;
		Assert.True(options.gameObject.activeSelf);
		// All four graphics options start on.
		Assert.True(options.fogToggle.isOn && options.shadowsToggle.isOn && options.mipmapsToggle.isOn && options.fxToggle.isOn);

		options.fogToggle.isOn = false;
		options.shadowsToggle.isOn = false;
		options.mipmapsToggle.isOn = false;
		options.fxToggle.isOn = false;
		options.volumeSlider.value = 0.4f;
		Control<Dropdown>(options, "Steering").value = (int)VehicleETCInput.SteeringMode.Buttons;
		Control<Toggle>(options, "Kmh").isOn = false;
		Control<Toggle>(options, "MPH").isOn = true;

		Restart();
		// The volume was saved when the slider moved, so it survives Restart before the menu is
		// loaded again.
		Assert.Equal(0.4f, PlayerPrefsObject.volume());
		LoadMenu();
		menu.ShowOptionsPanel();
		options = menu.optionsPanel;
		Assert.False(options.fogToggle.isOn || options.shadowsToggle.isOn || options.mipmapsToggle.isOn || options.fxToggle.isOn);
		Assert.Equal(1, Control<Dropdown>(options, "Steering").value);
		Assert.False(Control<Toggle>(options, "Kmh").isOn);
		Assert.True(Control<Toggle>(options, "MPH").isOn);

		// The atlas starts on the mipmapped texture; with mipmaps saved off, building GameManager
		// swaps in the other texture.
		Texture2D mipmaps = new Texture2D(4, 4), noMipmaps = new Texture2D(4, 4);
		Material atlas = new Material { mainTexture = mipmaps };
		EVP.VehicleController car = New<EVP.VehicleController>("Car");
		car.m_groundMaterialManager = New<EVP.GroundMaterialManager>("GroundMaterials");
		Build<GameManager>("GameManager", g => { g.atlasMaterial = atlas; g.mipmapsAtlasTexture = mipmaps; g.noMipmapsAtlasTexture = noMipmaps; });
		Assert.False(AppSettingsHelper.fog || AppSettingsHelper.shadows);
		Assert.Same(noMipmaps, atlas.mainTexture);
		// Under these saved settings, GameManager also clears the car's ground material manager.
		Assert.Null(car.m_groundMaterialManager);
	}

	[Fact]
	public void Language_SpanishToggle_ReformatsCredits_TranslatesOptions_SelectorShowsIt_KeptAcrossStarts()
	{
		// Builds the language pieces alone, without loading the menu scene.
		OptionsPanel options = BuildOptions();
		CreditsText credits = New<CreditsText>("Credits");
		LanguageSelector selector = BuildLanguages();
		// A label the scene localizes; its translation lets the dropdown rebuild its options.
		Build<Localize>("LanguageTitle", l => l.Term = "LANGUAGE");
		Frames(1);
		Assert.Equal("10,000", credits.text);
		Assert.True(Control<Toggle>(selector, "English").isOn);
		Assert.Equal(new[] { "Joystick", "Buttons" }, Control<Dropdown>(options, "Steering").options.Select(o => o.text));

		// The toggle group switches English off, then Spanish on.
		Control<Toggle>(selector, "English").isOn = false;
		Control<Toggle>(selector, "Spanish").isOn = true;

		Assert.Equal("es", LocalizationManager.CurrentLanguageCode);
		// Spanish groups digits with dots: 10,000 becomes 10.000.
		Assert.Equal("10.000", credits.text);
		Assert.Equal(new[] { "JOYSTICK", "BUTTONS" }, Control<Dropdown>(options, "Steering").options.Select(o => o.text));
		FormatNumber number = Build<FormatNumber>("Reward", n => n.number = 1234567);
		Frames(1);
		// A FormatNumber created after the switch formats 1234567 with the current culture once it
		// has run a frame.
		Assert.Equal("1.234.567", number.GetComponent<Text>().text);

		// After Restart, the saved language is still Spanish, and a new CreditsText uses it.
		Restart();
		selector = BuildLanguages();
		Assert.False(Control<Toggle>(selector, "English").isOn);
		Assert.True(Control<Toggle>(selector, "Spanish").isOn);
		credits = New<CreditsText>("Credits");
		Frames(1);
		Assert.Equal("10.000", credits.text);
	}

	/// <summary>
	/// Two SetLanguage children are created under the selector, named and set to English and
	/// Spanish.
	/// </summary>
	static LanguageSelector BuildLanguages()
	{
		return Build<LanguageSelector>("Languages", s =>
		{
			foreach (string name in new[] { "English", "Spanish" })
			{
				SetLanguage language = New<SetLanguage>(name, s);
				language._Language = name;
				// The listener ignores the new value, so turning a toggle off also applies its
				// language; the order of the flips decides which language ends up current.
				language.gameObject.AddComponent<Toggle>().onValueChanged.AddListener(delegate { language.ApplyLanguage(); });
			}
		});
	}

	// English and Spanish are checked by the menu and language tests.
	[Theory]
	[InlineData("pt", "1.234.567")]
	[InlineData("fr", "1,234,567")]
	public void NumberCulture_FollowsTheLanguage_OthersFallBackToEnglish(string code, string formatted)
	{
		// Portuguese groups digits with dots like Spanish; French falls back to English grouping.
		LocalizationManager.CurrentLanguageCode = code;
		Assert.Equal(formatted, 1234567.ToString("N0", LocalizationHelper.cultureInfo));
	}
}
