/*
 * Drives the garage and the car-test game scene through the GameSceneTest harness, checking
 * visible controls, saved prefs and the active scene after each simulated click. The constructor
 * registers a handler through OnSceneLoaded. That handler rebuilds the whole garage object graph
 * on every garage load, and builds gameplay only when the game scene loads in CarTest mode, so the
 * fields below are reassigned on each load. Each test opens the garage with OpenGarage, invokes
 * listeners through Click and advances frames. SavedInt and SavedState then drop caches, so that
 * assertions read what was persisted rather than in-memory values.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The garage (browse and select, buy, test-drive, gifts, rewards, daily rewards) and bulk car settings.
/// The garage and game scenes are built from sceneLoaded as the scene files would hold them.
/// </summary>
public class GarageTests : GameSceneTest
{
	/// <summary>
	/// Set by BuildGarage on every garage load; OpenGarage clears it first, so a garage left over
	/// from an earlier load cannot satisfy its NotNull check.
	/// </summary>
	Garage garage;
	/// <summary>
	/// Assigned only when the game scene loads in CarTest mode, so only the test-drive test reads
	/// it.
	/// </summary>
	Gameplay gameplay;
	/// <summary>
	/// The three daily reward buttons are rebuilt with each garage and are fetched by kind through
	/// Daily(string).
	/// </summary>
	FacebookDailyShareButton dailyShare;
	FacebookDailyInviteButton dailyInvite;
	DailyRewardedVideoButton dailyVideo;
	/// <summary>
	/// Parent of every object BuildGarage adds; Add falls back to it when no parent is given, so it
	/// must be created before the first Add.
	/// </summary>
	Transform root;

	public GarageTests()
	{
		// On by default so Coupe carries its share marker; tests that need it off override it
		// before opening the garage.
		AppConst.projectData.fb_share_link_enable = true;
		OnSceneLoaded((scene, mode) => {
			if (scene.name == GarageScene.sceneName) BuildGarage(scene);
			else if (scene.name == GameScene.sceneName && GameScene.gameMode == AppConst.GameMode.CarTest) gameplay = BuildGameScene(scene);
		});
	}

	[Theory]
	[InlineData(false, "MenuScene")]
	[InlineData(true, "GameScene")]
	public void BrowseAndSelect_ItemClickSetsControlsAndSelectLeaves(bool play, string next)
	{
		// The play variant opens in Civil mode with play set, which lists 4 cars instead of 6 and
		// routes selection through playButton; the Thief mode chosen here must still be set once
		// the game scene is active.
		OpenGarage(play ? new GarageScene { garageMode = Garage.GarageMode.Civil, play = true, gameMode = AppConst.GameMode.Thief } : new GarageScene());
		Button select = play ? garage.playButton : garage.selectButton;
		Assert.Equal(play ? 4 : 6, Items().Length);
		Assert.Equal("Hatchback", ShownCar().prefabName);
		Assert.True(Item("Hatchback").selected && select.gameObject.activeSelf);
		// Sedan is locked but affordable: its price of 8,000 is within the default 10,000 credits,
		// which is why canUnlock shows.
		Assert.True(Item("Sedan").locked.gameObject.activeSelf && Item("Sedan").canUnlock.gameObject.activeSelf);
		Assert.True(Item("Sports").reward.gameObject.activeSelf);
		Assert.True(Item("Coupe").share.gameObject.activeSelf);

		// Picking a locked car disables select but keeps test-drive available, and shows the price
		// with a thousands separator.
		Click(Item("Sedan").onClick);
		Assert.Equal("Sedan", ShownCar().prefabName);
		Assert.False(select.interactable);
		Assert.True(garage.unlockButton.gameObject.activeSelf && garage.testCarButton.interactable);
		Assert.Equal("8,000", garage.carCredits.text);

		Click(Item("Hatchback").onClick);
		Assert.True(select.interactable);
		Click(select.onClick);
		// Leaves time for the asynchronous scene change before the active scene is checked.
		Frames(4);
		Assert.Equal(next, SceneManager.GetActiveScene().name);
		// Selection writes both the general and the civil-car preference.
		Assert.Equal("Hatchback", PlayerPrefsObject.selectedCar());
		Assert.Equal("Hatchback", PlayerPrefsObject.selectedCivilCar());
		if (play) Assert.Equal(AppConst.GameMode.Thief, GameScene.gameMode);
	}

	[Fact]
	public void BrowseAndSelect_AdditiveBackdropShowsACarAndMovesControlsToHostCanvas()
	{
		Canvas canvas = Build<Canvas>("MenuCanvas");
		string host = SceneManager.GetActiveScene().name;
		AppConst.garageScene = new GarageScene();
		// With false the host scene stays active, as the first assertion checks, and the garage
		// acts only as a backdrop.
		AppConst.garageScene.LoadSceneAsync(false);
		Frames(5);

		Assert.Equal(host, SceneManager.GetActiveScene().name);
		Assert.NotNull(ShownCar());
		// In backdrop mode the touch controls are reparented onto the host's canvas, while the
		// backdrop object and the garage's own event system are switched off.
		Assert.Same(canvas.transform, garage.touchpad.transform.parent);
		Assert.Same(canvas.transform, garage.input.transform.parent);
		Assert.False(garage.objectToSwitchAboutMode[0].activeSelf || garage.eventSystem.activeSelf);
		Assert.Equal(0, garage.carouselScrollRect.content.childCount);
	}

	[Fact]
	public void BuyACar_UnlockSavesRosterTakesPriceAndResetsGiftCount()
	{
		// Exactly Sedan's price, so the purchase leaves 0; the gift count of 2 must be reset by
		// the purchase.
		PlayerPrefsObject.credits(8000);
		PlayerPrefsObject.rewardedVideoGiftCarCnt(2);
		OpenGarage(new GarageScene());
		Click(Item("Sedan").onClick);
		Click(garage.unlockButton.onClick);

		Assert.Equal("0", garage.creditsText.text);
		Assert.False(garage.unlockButton.gameObject.activeSelf);
		Assert.True(garage.selectButton.interactable && Item("Sedan").selectable.gameObject.activeSelf);
		// SavedInt and SavedState reread prefs and the roster, proving the purchase was written
		// and not only cached.
		Assert.Equal(0, SavedInt(PlayerPrefsObject.credits));
		Assert.Equal(0, SavedInt(PlayerPrefsObject.rewardedVideoGiftCarCnt));
		Assert.Equal(Car.GameState.Unlocked, SavedState("Sedan"));
	}

	[Fact]
	public void BuyACar_TooFewCreditsChangesNothing()
	{
		// One credit short of Sedan's 8,000, so neither the unlock button nor the canUnlock marker
		// may show.
		PlayerPrefsObject.credits(7999);
		OpenGarage(new GarageScene());
		Click(Item("Sedan").onClick);
		Assert.False(garage.unlockButton.gameObject.activeSelf || Item("Sedan").canUnlock.gameObject.activeSelf);

		garage.Unlock(); // the unlock handler, reached anyway
		// The handler must check the price itself, because calling it directly bypasses the hidden
		// button.
		Assert.Equal(7999, SavedInt(PlayerPrefsObject.credits));
		Assert.Equal(Car.GameState.Locked, SavedState("Sedan"));
	}

	[Fact]
	public void TestDrive_EndsAfterCarTestDurationBackInGarageWithTheTestedCar()
	{
		OpenGarage(new GarageScene());
		Click(Item("Sedan").onClick);
		Click(garage.testCarButton.onClick);
		Frames(5);
		Assert.Equal(AppConst.GameMode.CarTest, gameplay.gameMode);
		Assert.Equal("Sedan", gameplay.playerCar.prefabName);

		// Steps of 1f that stop short of carTestDuration, so the game scene must still be active;
		// the further 25 steps cover the test's end and the return load.
		Frames((int)gameplay.carTestDuration - 5, 1f);
		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		Frames(25, 1f);

		Assert.Equal("GarageScene", SceneManager.GetActiveScene().name);
		// The return is flagged as coming from a test drive and restores the tested car as shown
		// and selected.
		Assert.True(AppConst.garageScene.fromTestCar);
		Assert.Equal("Sedan", ShownCar().prefabName);
		Assert.True(Item("Sedan").selected && garage.testCarButton.interactable);
		// A test drive costs nothing and unlocks nothing: credits stay at 10,000 and Sedan stays
		// locked.
		Assert.Equal(10000, PlayerPrefsObject.credits());
		Assert.Equal(Car.GameState.Locked, SavedState("Sedan"));
	}

	[Fact]
	public void GiftCars_VideoGiftThenGiftButtonThenShareToUnlock()
	{
		OpenGarage(new GarageScene { toGift = true });
		Assert.Equal("Sports", ShownCar().prefabName); // the next locked car above the credits
		Assert.True(garage.giftRewardedVideoButton.gameObject.activeSelf);
		Click(garage.giftRewardedVideoButton.GetComponent<Button>().onClick);
		// The gift video unlocks the shown car for free and counts one video gift.
		Assert.Equal(Car.GameState.Unlocked, ShownCar().currentState);
		Assert.Equal(1, PlayerPrefsObject.rewardedVideoGiftCarCnt());

		Assert.True(garage.giftButton.interactable); // the next gift, Coupe, is not the shown car
		Click(garage.giftButton.onClick);
		Assert.Equal("Coupe", ShownCar().prefabName);
		Assert.True(Item("Coupe").selected && garage.giftShareButton.gameObject.activeSelf);
		Assert.False(garage.giftRewardedVideoButton.gameObject.activeSelf); // share wins for a ShareLink car
		Click(garage.giftShareButton.onClick);

		// The share gift stamps lastShareGift, resets the video gift count to 0 and leaves credits
		// at 10,000.
		Assert.True((DateTime.UtcNow - PlayerPrefsObject.lastShareGift()).TotalMinutes < 1);
		Assert.Equal(0, SavedInt(PlayerPrefsObject.rewardedVideoGiftCarCnt));
		Assert.Equal(10000, SavedInt(PlayerPrefsObject.credits));
		// SavedState destroys the live GameSettings, so the Sports lookup that follows also reads
		// the freshly merged saved roster.
		Assert.Equal(Car.GameState.Unlocked, SavedState("Coupe"));
		Assert.Equal(Car.GameState.Unlocked, GameSettings.GetCarSetting("Sports").currentState);
	}

	[Fact]
	public void GiftCars_NoVideoGiftAtRewardedVideoGiftCarLimit()
	{
		// A count of 3 reaches the video gift limit, so no car may offer a video gift or show its
		// reward marker.
		PlayerPrefsObject.rewardedVideoGiftCarCnt(3);
		AppConst.projectData.fb_share_link_enable = false; // the gift button also follows the share gift
		OpenGarage(new GarageScene { toGift = true }); // no gift car and no stored car: the first car
		Assert.Equal("Hatchback", ShownCar().prefabName);
		// With sharing off and the video limit reached, no gift is on offer, so the gift button
		// stays disabled.
		Assert.False(garage.giftButton.interactable);
		Click(Item("Sports").onClick);
		Assert.False(garage.giftRewardedVideoButton.gameObject.activeSelf);
		Assert.False(Item("Sports").reward.gameObject.activeSelf);
	}

	// GiftCars_VideoGiftThenGiftButtonThenShareToUnlock offers the share gift when it is due.
	[Theory]
	[InlineData(3, true)]
	[InlineData(5, false)]
	public void GiftCars_ShareGiftOnlyAfter4HoursAndWhenEnabled(int hoursAgo, bool enabled)
	{
		// Case 3 hours: sharing is on but the share gift is not yet due; case 5 hours: it is due
		// but sharing is off. Neither shows a share gift.
		AppConst.projectData.fb_share_link_enable = enabled;
		PlayerPrefsObject.lastShareGift(DateTime.UtcNow.AddHours(-hoursAgo));
		OpenGarage(new GarageScene());
		Click(Item("Coupe").onClick);
		Assert.False(garage.giftShareButton.gameObject.activeSelf);
		Assert.False(Item("Coupe").share.gameObject.activeSelf);
		// The daily share button keeps its own last-date key, so it is unaffected by lastShareGift
		// and follows only the enable flag.
		Assert.Equal(enabled, dailyShare.button.interactable);
	}

	[Fact]
	public void GarageRewards_RateUsLoginAndCreditsVideoAddCredits()
	{
		OpenGarage(new GarageScene());
		Click(garage.giftRateUsButton.onClick);
		Assert.True(garage.rateUsModal.gameObject.activeSelf);
		garage.rateUsModal.Rate(); // the modal's rate button
		// Rating adds 15,000 to the default 10,000 and hides the rate-us gift; login then adds
		// 5,000 and the credits video 1,000, giving 31,000.
		Assert.Equal(25000, PlayerPrefsObject.credits());
		Assert.False(garage.giftRateUsButton.gameObject.activeSelf);

		Click(garage.giftLoginButton.onClick);
		Assert.Equal(30000, PlayerPrefsObject.credits());
		Click(garage.creditsRewardedVideoButton.GetComponent<Button>().onClick);

		Assert.Equal("31,000", garage.creditsText.text);
		Assert.Equal(31000, SavedInt(PlayerPrefsObject.credits));
		Assert.Equal(0, PlayerPrefsObject.rewardedVideoGiftCarCnt()); // only the credits handler answered
	}

	[Theory]
	[InlineData("share", 5000, 2000)]
	[InlineData("invite", 4000, 1500)]
	[InlineData("video", 500, 500)]
	public void DailyRewards_OneClaimPerPeriodAndRewardGrowsWithCount(string kind, int start, int increment)
	{
		OpenGarage(new GarageScene());
		ScheduledRewardButton daily = Daily(kind);
		// Traced for share: the first claim pays 5,000, giving 15,000 and count 1; the reward
		// shown then grows by 2,000 per claim.
		Assert.Equal(start.ToString(), daily.rewardText.text);
		Click(daily.button.onClick);
		Assert.Equal(10000 + start, PlayerPrefsObject.credits());
		Assert.Equal(1, PlayerPrefsHelper.GetInt(daily.ppKeyRewardCount, 0));
		Assert.True((DateTime.UtcNow - PlayerPrefsHelper.GetDateTime(daily.ppKeyLastDateDailyReward, DateTime.MinValue)).TotalMinutes < 1);
		// A second claim in the same period is ignored, so credits stay put.
		Assert.False(daily.button.interactable);
		Click(daily.button.onClick);
		Assert.Equal(10000 + start, PlayerPrefsObject.credits());

		// One case inside the period and one just past it, both reloaded from the saved last date;
		// only the second may claim.
		foreach (int hoursAgo in new[] { daily.hours - 1, daily.hours + 1 })
		{
			PlayerPrefsHelper.SetDateTime(daily.ppKeyLastDateDailyReward, DateTime.UtcNow.AddHours(-hoursAgo));
			OpenGarage(new GarageScene());
			daily = Daily(kind);
			Assert.Equal(hoursAgo > daily.hours, daily.button.interactable);
			Click(daily.button.onClick);
		}
		// Share example: 10,000 + 5,000 + 7,000 = 22,000; the next reward is 5,000 + 2 × 2,000 =
		// 9,000.
		Assert.Equal(10000 + start + start + increment, SavedInt(PlayerPrefsObject.credits));
		Assert.Equal(2, PlayerPrefsHelper.GetInt(daily.ppKeyRewardCount, 0));
		Assert.Equal((start + 2 * increment).ToString(), daily.rewardText.text);
		Assert.Equal((daily.limit - 2).ToString(), daily.remainingText.text);

		// No claim past the limit.
		PlayerPrefsHelper.SetInt(daily.ppKeyRewardCount, daily.limit);
		// Even with the period elapsed, a count at the limit blocks the claim and leaves 0
		// remaining.
		PlayerPrefsHelper.SetDateTime(daily.ppKeyLastDateDailyReward, DateTime.UtcNow.AddHours(-daily.hours - 1));
		OpenGarage(new GarageScene());
		daily = Daily(kind);
		Assert.False(daily.button.interactable);
		Click(daily.button.onClick);
		Assert.Equal(10000 + start + start + increment, SavedInt(PlayerPrefsObject.credits));
		Assert.Equal("0", daily.remainingText.text);
	}

	[Fact]
	public void BulkCarSettings_ApplyAllCopiesOnlyTheFlaggedGroups()
	{
		// Only a has a non-default tireFriction; it must stay 2f, since ApplyAll copies just the
		// groups whose flags are set here.
		EVP.VehicleController a = Build<EVP.VehicleController>("CarA"), b = Build<EVP.VehicleController>("CarB");
		a.tireFriction = 2f;
		MassiveCarEditor editor = Build<MassiveCarEditor>("Editor", e => {
			e.vehicles = new[] { a, b };
			e.applyMass = e.applySpeed = e.applyBalances = e.applyMotor = e.applyDrivingAids = true;
			e.mass = 900f;
			e.maxSpeedForward = 40f;
			e.maxSpeedReverse = 5f;
			e.brakeBalance = 0.7f;
			e.maxDriveForce = 3000f;
			e.tractionControl = true;
		});
		editor.ApplyAll();
		foreach (EVP.VehicleController v in editor.vehicles)
		{
			Assert.Equal(900f, v.GetComponent<Rigidbody>().mass);
			Assert.Equal(40f, v.maxSpeedForward);
			Assert.Equal(5f, v.maxSpeedReverse);
			Assert.Equal((0.7f, 3000f, true), (v.brakeBalance, v.maxDriveForce, v.tractionControl));
		}
		Assert.Equal(2f, a.tireFriction);
	}

	// ---- the engine's part ----

	void OpenGarage(GarageScene launch)
	{
		garage = null;
		AppConst.garageScene = launch;
		// True makes the garage the active scene, as the browse test's navigation relies on.
		launch.LoadSceneAsync(true);
		// Enough frames for the load to finish and for the sceneLoaded handler to build the
		// garage.
		Frames(5);
		Assert.NotNull(garage);
	}

	static void Click(UnityEvent click)
	{
		click.Invoke();
		Frames(1); // replaced cars go at the frame's end; the gift button follows in Update
	}

	GarageCarouselItem[] Items() { return garage.carouselScrollRect.content.GetComponentsInChildren<GarageCarouselItem>(); }
	/// <summary>
	/// Single throws when no item, or more than one, carries the name, so a misbuilt carousel fails
	/// loudly.
	/// </summary>
	GarageCarouselItem Item(string car) { return Items().Single(i => i.name == car); }
	/// <summary>
	/// Takes whichever Car is found first; the tests rely on the garage showing only one car.
	/// </summary>
	static Car ShownCar() { return UnityEngine.Object.FindObjectOfType<Car>(); }

	ScheduledRewardButton Daily(string kind)
	{
		// Any kind other than share or invite yields the video button.
		return kind == "share" ? dailyShare : kind == "invite" ? (ScheduledRewardButton)dailyInvite : dailyVideo;
	}

	/// <summary>Reads a value back from the saved prefs, not from the cache.</summary>
	static int SavedInt(Func<int?, int> pref)
	{
		// Dropping the cache forces the read to go to prefs; a null argument reads, while a value
		// such as credits(8000) writes.
		PlayerPrefsObject.Reset();
		return pref(null);
	}

	/// <summary>A car's state from the saved roster: the next GameSettings merges the saved states again.</summary>
	static Car.GameState SavedState(string car)
	{
		// Destroyed immediately rather than at frame end, so the lookup on the next line builds a
		// new instance instead of finding the old one.
		UnityEngine.Object.DestroyNow(UnityEngine.Object.FindObjectOfType<GameSettings>().gameObject);
		return GameSettings.GetCarSetting(car).currentState;
	}

	GameObject Obj(string name, Transform parent = null) { return Add<RectTransform>(name, parent).gameObject; }

	T Add<T>(string name, Transform parent = null) where T : Component { return Child<T>((parent ?? root).gameObject, name, true); }

	Button Btn(string name, UnityAction click)
	{
		Button b = Add<Button>(name);
		b.onClick.AddListener(click);
		return b;
	}

	T Daily<T>(string key, UnityAction<ScheduledRewardButton, int> onSucceed) where T : ScheduledRewardButton
	{
		// Keys derive from the name, such as fbDailyShareLastDate and fbDailyShareCount, so each
		// button keeps its own period and count.
		T d = Add<T>(key);
		d.button = Add<Button>("Button", d.transform);
		d.remainingText = Add<Text>("Remaining", d.transform);
		d.rewardText = Add<Text>("Reward", d.transform);
		d.ppKeyLastDateDailyReward = key + "LastDate";
		d.ppKeyRewardCount = key + "Count";
		d.onSucceed = new ScheduledRewardButton.ScheduledRewardButtonEvent();
		d.onSucceed.AddListener(onSucceed);
		return d;
	}

	/// <summary>The garage's objects under one root that wakes when all references are set; the root belongs to the loaded scene.</summary>
	void BuildGarage(Scene scene)
	{
		root = new GameObject(scene.name).transform;
		// Kept inactive while the references are wired, so the garage's components start only once
		// everything is assigned.
		root.gameObject.SetActive(false);
		root.gameObject.sceneHandle = scene.handle;
		Garage g = garage = Add<Garage>("Garage");
		g.spawnTransform = Obj("Spawn").transform;
		g.objectToSwitchAboutMode = new[] { Obj("Backdrop") };
		// Select and Play share one handler; the browse test checks that only the mode decides
		// which one is shown.
		g.selectButton = Btn("Select", g.SelectCar);
		g.playButton = Btn("Play", g.SelectCar);
		g.cancelButton = Btn("Cancel", g.Cancel);
		g.touchpad = Add<ETCTouchPad>("TouchPad");
		g.input = Add<ETCInput>("Input");
		g.eventSystem = Obj("EventSystem");
		g.giftButton = Btn("Gift", g.OnClickGiftButton);
		g.testCarButton = Btn("TestCar", g.TestCar_OnClick);
		g.unlockButton = Btn("Unlock", g.Unlock);
		g.creditsSound = Add<AudioSource>("CreditsSound");
		g.unlockSound = Add<AudioSource>("UnlockSound");
		g.creditsText = Add<CreditsText>("Credits");
		g.giftRewardedVideoButton = Add<RewardedVideoButton>("GiftVideo");
		g.giftRewardedVideoButton.onRewardedVideoFinished.AddListener(g.OnGiftRewardedVideoButtonEvent);
		g.creditsRewardedVideoButton = Add<RewardedVideoButton>("CreditsVideo");
		g.creditsRewardedVideoButton.onRewardedVideoFinished.AddListener(g.OnCreditsRewardedVideoButtonEvent);
		g.giftShareButton = Btn("GiftShare", g.ShareToUnlock);
		g.giftLoginButton = Btn("GiftLogin", g.FacebookLogin);
		g.rateUsModal = Add<RateUsModal>("RateUs");
		g.rateUsModal.onRate.AddListener(g.OnRateUs);
		// The gift button only opens the modal; credits come from onRate once the modal's rate
		// action fires.
		g.giftRateUsButton = Btn("GiftRateUs", g.rateUsModal.Show);
		g.carCredits = Add<Text>("CarCredits");
		g.carouselScrollRect = Add<ScrollRect>("Carousel");
		g.carouselScrollRect.rectTransform().sizeDelta = new Vector2(800f, 200f);
		g.carouselScrollRect.content = Obj("Content", g.carouselScrollRect.transform).GetComponent<RectTransform>();
		// The template sits under root, not in the carousel content, so Items() never counts it.
		GarageCarouselItem item = g.garageCarouselItemTemplate = Add<Image>("Item").gameObject.AddComponent<GarageCarouselItem>();
		item.selectedMarker = Add<Image>("Selected", item.transform);
		item.locked = Add<Image>("Locked", item.transform);
		item.canUnlock = Add<Image>("CanUnlock", item.transform);
		item.reward = Add<Image>("Reward", item.transform);
		item.share = Add<Image>("Share", item.transform);
		item.selectable = Add<Image>("Selectable", item.transform);
		// Only the daily share button is handed to the garage; invite and video are tied to it
		// solely through their onSucceed listeners.
		g.fbDailyShareButton = dailyShare = Daily<FacebookDailyShareButton>("fbDailyShare", g.FBDailyShareLink_ScheduledRewardButton_OnSucceed);
		dailyShare.ppKeyLastPostId = "fbDailyShareLastPostId";
		dailyShare.button.onClick.AddListener(dailyShare.SharePlayStoreLink);
		dailyInvite = Daily<FacebookDailyInviteButton>("fbDailyInvite", g.FBDailyInviteLink_ScheduledRewardButton_OnSucceed);
		dailyInvite.button.onClick.AddListener(dailyInvite.InviteFriends);
		dailyVideo = Daily<DailyRewardedVideoButton>("dailyVideo", g.DailyRewardedVideoButton_OnSucceed);
		dailyVideo.button.onClick.AddListener(dailyVideo.ShowRewardedVideo);
		// Activated last, after every field and listener is set.
		root.gameObject.SetActive(true);
	}
}
