/*
 * Exercises the menu-side services: the push topic for Photon's stored best region, saved player
 * values and the car roster, the rate-us counter, analytics logging, Facebook share and invite, ad
 * scheduling, and the help highlights. Each test builds only the components it needs with the
 * MenuGameTest helpers, advances frames, and asserts on what the services leave behind. That state
 * lives in PlayerPrefs, in static state such as FirebaseMessaging.SubscribedTopics and
 * BannerView.IsShown, or in captured log text. Restart is called wherever a value must still read
 * back afterwards, so those checks cover saved state rather than state held in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Messaging;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : MenuGameTest
{
	[Fact]
	public void RegionPushTopic_TheBestRegionPhotonStoredBecomesTheOnlyRegionTopic()
	{
		// No best region saved yet: no region topic.
		MultiplayerMessaging.Update();
		// Update runs before any connection, so any region topic found later can only come from
		// the connection below.
		Assert.DoesNotContain(FirebaseMessaging.SubscribedTopics, t => t.Contains("/cloud_regions/"));

		Build<AppManager>("AppManager");
		PhotonNetwork.ConnectUsingSettings(AppConst.GetPhotonGameVersionSettings());
		// Three frames give the connection time to settle; the finally disconnects even if a frame
		// throws, so later tests start offline.
		try { Frames(3); }
		finally { PhotonNetwork.Disconnect(); Frames(1); }

		// Where keeps only region topics, so other subscriptions don't affect the check: exactly
		// one region topic, for eu, must remain.
		Assert.Equal(new[] { "/com_example_cargame/multiplayer/cloud_regions/eu" }, FirebaseMessaging.SubscribedTopics.Where(t => t.Contains("/cloud_regions/")));
	}

	[Fact]
	public void SavedState_ObfuscatedPrefsAndTheRosterSurviveARestart()
	{
		// The time carries milliseconds, so the round trip must keep sub-second precision, not
		// just whole seconds.
		DateTime shared = new DateTime(2026, 12, 18, 10, 30, 15, 250);
		PlayerPrefsObject.credits(12345);
		PlayerPrefsObject.selectedCar("Sports");
		PlayerPrefsObject.lastShareGift(shared);
		PlayerPrefsObject.volume(0.25f);
		GameSettings.UnlockCar("Sports");

		// Nothing is stored under the plain key name; the value sits under SecurityHelper.Encrypt
		// of the name, and its stored text differs from the plain number.
		Assert.False(PlayerPrefs.HasKey("credits"));
		string stored = PlayerPrefs.GetString(SecurityHelper.Encrypt("credits"), null);
		Assert.NotNull(stored);
		Assert.NotEqual("12345", stored);

		// After Restart every value reads back as written, while Sedan, never unlocked here, stays
		// Locked.
		Restart();
		Assert.Equal(12345, PlayerPrefsObject.credits());
		Assert.Equal("Sports", PlayerPrefsObject.selectedCar());
		Assert.Equal(shared, PlayerPrefsObject.lastShareGift());
		Assert.Equal(0.25f, PlayerPrefsObject.volume());
		Assert.Equal(Car.GameState.Unlocked, GameSettings.GetCarSetting("Sports").currentState);
		Assert.Equal(Car.GameState.Locked, GameSettings.GetCarSetting("Sedan").currentState);
	}

	// The saved roster matches cars by name ignoring case; missing cars get their default state and are saved.
	[Fact]
	public void SavedRoster_MergedByNameIgnoringCase_MissingCarsAddedAndSaved()
	{
		// The saved roster spells sedan in lower case and names a car, Retired, that the game's
		// list lacks; state 0 must read back as Unlocked for Sedan.
		PlayerPrefsHelper.SetString("gameSettings", "{\"carSettings\":[{\"name\":\"sedan\",\"state\":0},{\"name\":\"Retired\",\"state\":0}]}");

		Assert.Equal(Car.GameState.Unlocked, GameSettings.GetCarSetting("Sedan").currentState);
		Assert.Equal(Car.GameState.Locked, GameSettings.GetCarSetting("Sports").currentState);
		// The result follows the game's own car order and drops Retired, while the saved JSON
		// keeps Retired and gains the missing cars such as PoliceSports.
		Assert.Equal(new[] { "Hatchback", "Sedan", "Sports", "Coupe", "PoliceSedan", "PoliceSports" }, GameSettings.GetCarSettings().Select(c => c.name));
		string saved = PlayerPrefsHelper.GetString("gameSettings", "");
		Assert.Contains("\"PoliceSports\"", saved);
		Assert.Contains("\"Retired\"", saved);
	}

	[Fact]
	public void SavedValues_ClampedAndObjectsRoundTripThroughJsonUtility()
	{
		// Both values are out of range: after Restart, -50 credits read back as 0 and steering
		// mode 3 as Buttons.
		PlayerPrefsObject.credits(-50);
		PlayerPrefsObject.steeringMode((VehicleETCInput.SteeringMode)3);
		PlayerPrefsHelper.SetObject("level", new GameSettings.GameLevel { level = "0.45", won = true });
		Restart();

		Assert.Equal(0, PlayerPrefsObject.credits());
		Assert.Equal(VehicleETCInput.SteeringMode.Buttons, PlayerPrefsObject.steeringMode());
		GameSettings.GameLevel level = PlayerPrefsHelper.GetObject<GameSettings.GameLevel>("level");
		Assert.Equal("0.45", level.level);
		Assert.True(level.won);
		// A key never set yields null, not a default object; the last line checks that Encrypt and
		// Decrypt round-trip non-ASCII text.
		Assert.Null(PlayerPrefsHelper.GetObject<GameSettings.GameLevel>("missing"));
		Assert.Equal("día €", SecurityHelper.Decrypt(SecurityHelper.Encrypt("día €")));
	}

	// showRateUs(5): true on every 5th count until the rating is done; SocialPanel then offers contact.
	[Fact]
	public void RateUs_EveryFifthCountUntilDone_SocialPanelThenShowsContact()
	{
		// Eleven calls (indexes 0 to 10) return true only at indexes 4 and 9, that is the 5th and
		// 10th call.
		bool[] counts = Enumerable.Range(0, 11).Select(i => PlayerPrefsObject.showRateUs(5)).ToArray();
		Assert.Equal(new[] { 4, 9 }, counts.Select((shown, i) => shown ? i : -1).Where(i => i >= 0));

		SocialPanel social = BuildSocialPanel();
		Assert.True(social.rateUs.gameObject.activeSelf);
		Assert.False(social.contactUs.gameObject.activeSelf);
		// Clicking RateUs marks the rating done, so ten further calls never return true.
		social.RateUs_OnBeforeClick();
		Assert.DoesNotContain(true, Enumerable.Range(0, 10).Select(i => PlayerPrefsObject.showRateUs(5)).ToArray());

		// A rebuilt panel after Restart hides RateUs and shows ContactUs, so the done flag was
		// saved.
		Restart();
		social = BuildSocialPanel();
		Assert.False(social.rateUs.gameObject.activeSelf);
		Assert.True(social.contactUs.gameObject.activeSelf);
	}

	/// <summary>
	/// Builds a SocialPanel whose rateUs and contactUs children are assigned in the Build callback,
	/// since the panel switches these two between active and inactive.
	/// </summary>
	static SocialPanel BuildSocialPanel()
	{
		return Build<SocialPanel>("SocialPanel", p =>
		{
			p.rateUs = New<RectTransform>("RateUs", p);
			p.contactUs = New<RectTransform>("ContactUs", p);
		});
	}

	[Fact]
	public void Analytics_ThroughTheGAManagerPrefab_TrackerFilledWithTheAppSettings()
	{
		// Printed captures the log: the session line carries the app name, package id and version
		// from the app settings, and an event with no label or value prints an empty label and 0.
		string log = Printed(() =>
		{
			GAManager.StartSession();
			GAManager.LogScreen("screen_menu");
			GAManager.LogEvent("rate_us", "rate_us_click");
		});
		Assert.Contains("GoogleAnalyticsV4 StartSession: Car Game com.example.cargame 1.0", log);
		Assert.Contains("GoogleAnalyticsV4 LogScreen: screen_menu", log);
		Assert.Contains("GoogleAnalyticsV4 LogEvent: rate_us / rate_us_click /  / 0", log);

		// After the menu scene loads and another event is logged, exactly one GAManager exists.
		SceneManager.LoadScene(MenuScene.sceneName);
		Frames(1);
		GAManager.LogEvent("after_load");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<GAManager>());
	}

	[Fact]
	public void Facebook_LoginAndShareLink_ThenInviteFriends()
	{
		FacebookManager.Result shared = null, invited = null;
		// The result is checked straight after the call, so the callback must have run by then,
		// with the manager initialized and logged in.
		FacebookManager.LoginAndShareLink(AppConst.projectData.fb_share_link_url, r => shared = r);
		Assert.True(FacebookManager.initialized && FacebookManager.isLoggedIn);
		Assert.True(shared.success && !shared.cancelled);
		Assert.False(string.IsNullOrEmpty(shared.postId));

		FacebookManager.InviteFriends(AppConst.projectData.fb_app_link_url, r => invited = r, AppConst.projectData.fb_invite_preview_image_url);
		Assert.True(invited.success);
		// An invite reports success with an empty postId, whereas the share above carries a post
		// id.
		Assert.Equal(string.Empty, invited.postId);
	}

	[Fact]
	public void Ads_Banner_ScheduledAdsAlternate_RewardedVideoButtonReportsItsVideo_AllStoppedByDisabledAds()
	{
		AdManager.Init();
		AdManager.LoadOrShowBanner();
		Assert.True(BannerView.IsShown);
		AdManager.HideOrDestroyBanner();
		Assert.False(BannerView.IsShown);

		// The scheduled ad alternates; each kind shows again, from a fresh request, on its next turn.
		string first = AdManager.LastScheduledAdsWasVideo() ? "interstitial" : "skippable-video";
		string second = first == "interstitial" ? "skippable-video" : "interstitial";
		Assert.Equal(new[] { first, second, first, second }, Enumerable.Range(0, 4).Select(i => ShownAds(AdManager.ShowScheduledAd)));

		RewardedVideoButton button = Build<RewardedVideoButton>("VideoButton");
		List<bool> rewarded = new List<bool>();
		// Each report is recorded as true only if it came from this button and succeeded.
		button.onRewardedVideoFinished.AddListener((sender, success) => rewarded.Add(sender == button && success));
		Assert.Equal("rewarded-video", ShownAds(() => Click(button)));

		AdManager.LoadOrShowBanner();
		// Setting disabledAds hides a banner already showing; after that, banner, scheduled ad and
		// rewarded button all show nothing.
		AdManager.disabledAds = true;
		Assert.False(BannerView.IsShown);
		Assert.Equal("", ShownAds(() =>
		{
			AdManager.LoadOrShowBanner();
			AdManager.ShowScheduledAd();
			Click(button);
		}));
		Assert.False(BannerView.IsShown);
		// Two reports arrived: success for the video shown, then failure for the click made while
		// ads were disabled.
		Assert.Equal(new[] { true, false }, rewarded);
		// A scheduled ad that was not shown keeps the alternation where it was.
		AdManager.disabledAds = false;
		// The skipped call left the turn unchanged, so the next scheduled ad is again the first
		// kind.
		Assert.Equal(first, ShownAds(AdManager.ShowScheduledAd));
	}

	[Fact]
	public void HelpAndHighlights_HelpButtonFadesOpenPanelsTooltips_HighlightStopsAfterTheFirstClickForever()
	{
		// Each panel gets its own tooltip; the shop panel is deactivated later to check that help
		// only reaches panels that are open.
		RectTransform main = New<RectTransform>("MainPanel"), shop = New<RectTransform>("ShopPanel");
		MenuTooltip tip = New<MenuTooltip>("Tip", main), shopTip = New<MenuTooltip>("ShopTip", shop);
		HighlightButton help = Build<HighlightButton>("HelpButton", h =>
		{
			h.playerPrefsKey = "help_highlight";
			h.gameObject.AddComponent<MenuHelpButton>();
		});
		// By 16 frames the help button pulses, its normal alpha below 0.9, and the menu's tooltips
		// are showing.
		Frames(16);
		Assert.True(help.GetComponent<Button>().colors.normalColor.a < 0.9f);
		Assert.True(tip.gameObject.activeSelf);
		// Tooltips fade in, stay and fade out once when the menu opens.
		Frames(180);
		Assert.False(tip.gameObject.activeSelf || shopTip.gameObject.activeSelf);

		shop.gameObject.SetActive(false);
		Click(help);
		// The click stops the pulse and restores alpha 1; 30 frames later the main tooltip is
		// fully opaque, while the one in the closed shop panel stays hidden.
		Assert.Equal(1f, help.GetComponent<Button>().colors.normalColor.a);
		Frames(30);
		Assert.True(tip.gameObject.activeSelf);
		Assert.Equal(1f, tip.GetComponent<Text>().color.a);
		Assert.False(shopTip.gameObject.activeSelf);
		Frames(180);
		Assert.False(tip.gameObject.activeSelf);

		// The help_highlight key was saved by the first click, so after Restart a new button with
		// that key starts disabled.
		Restart();
		Assert.False(Build<HighlightButton>("HelpButton", h => h.playerPrefsKey = "help_highlight").enabled);

		// Not kept: the first click still stops the pulse and puts back the color.
		HighlightButton once = Build<HighlightButton>("OnceButton", h => h.disableWhenClickForever = false);
		Frames(16);
		Click(once);
		Frames(16);
		Assert.Equal(1f, once.GetComponent<Button>().colors.normalColor.a);
	}
}
