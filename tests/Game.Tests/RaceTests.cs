/*
 * Tests the challenge race, the race rules, the race HUD and multiplayer inside the game scene
 * built by the GameSceneTest base. AddChallenge and BuildTrack fill in by hand the references the
 * scenes hold: the challenge panel and a race challenge tied to RaceTrack1, and a closed square
 * track with splits, grid slots and a semaphore. StartGame registers a callback that builds the
 * game scene or the track as each scene loads, then waits for the player car. Cars are driven by
 * sending OnTriggerEnter to the splits, split 0 first and then 1, 2, 0 for each lap.
 */
using System;
using System.Linq;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Challenge race and multiplayer, driven through the game scene.</summary>
public class RaceTests : GameSceneTest
{
	// ---- the engine's part: scene objects with the references the scene files hold ----

	/// <summary>The game scene's challenge pieces: the challenge panel and one race challenge; the player spawns aside.</summary>
	static void AddChallenge(Gameplay g, GameObject root)
	{
		// The paid-race test records the car's position after spawning here and expects the car
		// back at exactly that spot after ExitRace.
		g.spawnPoints[0].position = new Vector3(10f, 0f, 20f);
		ChallengeManager manager = g.challengeManager;
		ChallengePanel panel = manager.panel = Child<ChallengePanel>(root, "ChallengePanel");
		panel.gameObject.AddComponent<Fade>();
		panel.creditsSound = panel.gameObject.AddComponent<AudioSource>();
		panel.creditsText = Child<CreditsText>(panel.gameObject, "Credits");
		panel.creditsButton = Child<Button>(panel.gameObject, "Pay");
		panel.practiceButton = Child<Button>(panel.gameObject, "Practice");
		panel.rewardText = Child<Text>(panel.gameObject, "Reward");
		panel.priceText = Child<Text>(panel.gameObject, "Price");
		panel.numberText = Child<Text>(panel.gameObject, "Number");
		panel.rewardedVideoButton = Child<RewardedVideoButton>(panel.gameObject, "Video");
		// The panel handlers are wired as the scene wires them, because the tests press buttons
		// through these events rather than calling the handlers.
		panel.creditsButton.onClick.AddListener(panel.CreditsButton_OnClick);
		panel.practiceButton.onClick.AddListener(panel.PracticeButton_OnClick);
		panel.rewardedVideoButton.onRewardedVideoFinished.AddListener(panel.OnRewardedVideoButtonEvent);

		ChallengeRace race = Child<ChallengeRace>(manager.gameObject, "Race1");
		// Must match the scene name StartGame's callback watches for, or the track is never built.
		race.sceneName = "RaceTrack1";
		race.raceHUD = g.raceHUD;
		race.trigger = Child<ChallengeTrigger>(race.gameObject, "Trigger");
		// EnterZone reaches the race through this trigger component.
		race.trigger.trigger = race.trigger.gameObject.AddComponent<BoxCollider>();
		manager.challenges = new Challenge[] { race };
	}

	/// <summary>
	/// Holds what BuildTrack created, so tests can drive the splits and read the controller and
	/// semaphore.
	/// </summary>
	internal class Track { public RaceController controller; public RaceTrackSplit[] splits; public RaceSemaphore semaphore; }

	/// <summary>The race scene: a closed square track, three splits, seven grid slots and the semaphore.</summary>
	static Track BuildTrack(Scene scene)
	{
		GameObject root = new GameObject("RaceTrack");
		root.sceneHandle = scene.handle;
		// Built inactive and activated at the end, so Awake and OnEnable of the added components
		// run only once every reference is filled in.
		root.SetActive(false);
		// A closed square with 100-unit sides, starting along the +z edge from the origin.
		CurvySpline spline = Spline(root, "Track", new Vector3(0, 0, 0), new Vector3(0, 0, 100), new Vector3(100, 0, 100), new Vector3(100, 0, 0));
		spline.Closed = true;
		Track t = new Track();
		RaceController rc = t.controller = root.AddComponent<RaceController>();
		rc.track = rc.alternativeTrack = spline;
		// Each event gets an instance before activation, because the race, the HUD and Driver add
		// listeners to them.
		rc.onInit = new RaceController.RaceControllerEvent();
		rc.onRaceStart = new RaceController.RaceControllerEvent();
		rc.onRaceEnd = new RaceController.RaceControllerEvent();
		rc.onRaceStartLap = new RaceController.RaceControllerEvent();
		rc.onCountdown = new RaceController.RaceControllerCountdownEvent();
		rc.onDriverRaceEnd = new RaceController.RaceControllerDriverEvent();
		// Split 0 is the start/finish line; the rules test shows a lap counts only after splits 1
		// and 2 in order.
		t.splits = rc.splits = Enumerable.Range(0, 3).Select(i =>
		{
			RaceTrackSplit s = Child<RaceTrackSplit>(root, "Split" + i);
			s.coll = s.gameObject.AddComponent<BoxCollider>();
			s.onEnter = new RaceTrackSplit.RaceTrackSplitEvent();
			return s;
		}).ToArray();
		rc.gridPositions = Enumerable.Range(0, 7).Select(i =>
		{
			RaceTrackGridPosition p = Child<RaceTrackGridPosition>(root, "Grid" + i);
			// The slots step back 5 units from z = 60, so slot 0 is at 60 and slot 6 at 30, all on
			// the first edge of the track.
			p.transform.position = new Vector3(0f, 0f, 60f - 5f * i);
			return p;
		}).ToArray();
		t.semaphore = root.AddComponent<RaceSemaphore>();
		t.semaphore.raceController = rc;
		t.semaphore.firstLightsRow = new[] { new GameObject("L1") };
		t.semaphore.secondLightsRow = new[] { new GameObject("L2") };
		t.semaphore.thirdLightsRow = new[] { new GameObject("L3") };
		root.SetActive(true);
		return t;
	}

	Gameplay game;
	Track track;

	void StartGame(AppConst.GameMode mode, string car)
	{
		PlayerPrefsObject.selectedCar(car);
		OnSceneLoaded((scene, loadMode) =>
		{
			if (scene.name == GameScene.sceneName) game = BuildGameScene(scene, AddChallenge);
			if (scene.name == "RaceTrack1") track = BuildTrack(scene);
		});
		GameScene.LoadSceneAsync(mode);
		// Waits, up to the limit of 100, until the game scene is built and its player car exists.
		Assert.True(RunUntil(() => game != null && game.playerCar != null, 100));
	}

	/// <summary>
	/// The first box collider in the car is the body the splits and the trigger react to.
	/// </summary>
	static Collider Body(Car car) { return car.GetComponentInChildren<BoxCollider>(); }

	/// <summary>
	/// Entering split 0 first starts lap counting; each lap then enters 1, 2 and 0 with a frame
	/// after each. Three laps make ten trigger sends.
	/// </summary>
	void Drive(RaceTrackSplit[] splits, Car car, int laps)
	{
		Send(splits[0], "OnTriggerEnter", Body(car));
		for (int lap = 0; lap < laps; lap++)
			foreach (int i in new[] { 1, 2, 0 }) { Send(splits[i], "OnTriggerEnter", Body(car)); Frames(1); }
	}

	ChallengePanel panel { get { return game.challengeManager.panel; } }
	ChallengeRace race { get { return (ChallengeRace)game.challengeManager.challenges[0]; } }

	void EnterZone() { Send(race.trigger, "OnTriggerEnter", Body(game.playerCar)); Frames(5); }

	void StartRace(Action click)
	{
		// Clearing track first means only the track from this load can satisfy the wait, not one
		// left from an earlier race.
		track = null;
		click();
		Assert.True(RunUntil(() => track != null && track.controller.raceState == RaceController.RaceState.Racing));
	}

	void ExitRace()
	{
		panel.ExitButton_OnClick();
		// Done only when RaceTrack1 has unloaded and the challenge loading panel is hidden.
		Assert.True(RunUntil(() => !SceneManager.GetSceneByName("RaceTrack1").isLoaded && !game.challengeLoadingPanel.gameObject.activeSelf));
	}

	/// <summary>
	/// Null when no challenge result has been saved, as after a free or early-exited race.
	/// </summary>
	static GameSettings.GameLevel SavedLevel() { return PlayerPrefsHelper.GetObject<GameSettings.GameLevel>("challengeRaceGameLevel"); }

	[Theory]
	[InlineData(1, 1150, true, "155")]
	[InlineData(3, 955, true, "155")]
	[InlineData(4, 910, false, "145")]
	[InlineData(7, 850, false, "145")]
	public void ChallengeRace_PaidRacePaysByPlaceSavesLevelAndRestoresCar(int place, int credits, bool won, string nextPrice)
	{
		// Cases by place: 1st earns 300, 3rd 105, 4th 60, 7th nothing; only the top three count as
		// won. A win moves level 0.50 to 0.55 (next price 155); a loss moves it to 0.45 (145).
		PlayerPrefsObject.credits(1000);
		StartGame(AppConst.GameMode.Challenge, "Hatchback");
		Car car = game.playerCar;
		Frames(5);
		Vector3 start = car.transform.position;

		EnterZone();
		// Level 0.5 (10 of 20) for a class C car: price 100 + 50, reward twice that.
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal(("150", "300", "1/1"), (panel.priceText.text, panel.rewardText.text, panel.numberText.text));

		StartRace(panel.creditsButton.onClick.Invoke);
		// Paying takes the 150 price: 1,000 becomes 850.
		Assert.Equal(850, PlayerPrefsObject.credits());
		RaceController rc = track.controller;
		Assert.Equal(7, rc.raceDrivers.Count);
		// No driver's rigidbody is kinematic once the race is on.
		Assert.All(rc.raceDrivers, d => Assert.False(d.carRigidbody.isKinematic));
		Assert.False(car.input.disabledCarControls);
		Assert.True(game.raceHUD.gameObject.activeSelf);
		Assert.False(track.semaphore.firstLightsRow[0].activeSelf);

		// Sends place - 1 AI drivers round first, so the player crosses in that place; seven
		// drivers allow places 1 to 7.
		foreach (RaceDriver ahead in rc.raceDrivers.Where(d => !d.isPlayer).Take(place - 1)) Drive(track.splits, ahead.GetComponent<Car>(), 3);
		Drive(track.splits, car, 3);
		Assert.Equal(RaceController.RaceState.Finish, rc.raceState);
		Assert.Equal(place, rc.playerRaceDriver.finalPosition);
		Assert.Equal("P0" + place, game.raceHUD.playerPositionText.text);
		Assert.True(game.raceHUD.finalRewardText.gameObject.activeSelf);
		// For 1st place this reads "You have earned 300 credits".
		Assert.Equal("You have earned " + (credits - 850).ToString("N0") + " credits", game.raceHUD.finalRewardText.text);

		ExitRace();
		Assert.Equal(credits, PlayerPrefsObject.credits());
		// The level is saved as the string "0.50" together with the won flag.
		Assert.Equal(("0.50", won), (SavedLevel().level, SavedLevel().won));
		Assert.Equal(start, car.transform.position);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<RaceDriver>());
		Assert.False(game.raceHUD.gameObject.activeSelf);

		// The saved result moves the level by 1/20: the next price follows.
		EnterZone();
		Assert.Equal(nextPrice, panel.priceText.text);
	}

	[Fact]
	public void ChallengeRace_TooFewCreditsBlockPay_VideoRacesFree_EarlyExitAndPracticePayNothing()
	{
		PlayerPrefsObject.credits(100);
		StartGame(AppConst.GameMode.Challenge, "Hatchback");
		EnterZone();
		// 100 credits are below the 150 price, so paying loads no track, even ten frames later.
		panel.creditsButton.onClick.Invoke();
		Frames(10);
		Assert.Null(track);

		StartRace(panel.rewardedVideoButton.GetComponent<Button>().onClick.Invoke);
		Assert.Equal(7, track.controller.raceDrivers.Count);
		// The free video race uses the full grid of seven and three laps.
		Assert.Equal("|03", game.raceHUD.raceLapsText.text);
		ExitRace();
		Assert.Equal(100, PlayerPrefsObject.credits());
		// Leaving before the finish pays nothing and saves no level.
		Assert.Null(SavedLevel());

		EnterZone();
		StartRace(panel.practiceButton.onClick.Invoke);
		// Practice races the player alone with no lap limit, so three laps never finish it.
		Assert.Single(track.controller.raceDrivers);
		Assert.Equal("|--", game.raceHUD.raceLapsText.text);
		Drive(track.splits, game.playerCar, 3);
		Assert.Equal(RaceController.RaceState.Racing, track.controller.raceState);
		ExitRace();
		Assert.Equal(100, PlayerPrefsObject.credits());
		Assert.Null(SavedLevel());
	}

	[Fact]
	public void Multiplayer_CreatesRoomSpawnsNetworkCarSyncsRemoteAndTriesAgainAfterLeaving()
	{
		// The finally block disconnects even when an assertion fails.
		try
		{
			StartGame(AppConst.GameMode.Multiplayer, "PoliceSedan");
			Car car = game.playerCar;
			// The player's car is this client's own network object.
			Assert.True(PhotonNetwork.inRoom && car.photonView.isMine);
			Assert.Equal(Car.Mode.Player, car.mode);
			Assert.False(game.connectionLoadingPanel.gameObject.activeSelf);
			Assert.True(game.radar.gameObject.activeSelf);

			// Another client's copy of this car: PUN instantiates it there and feeds it the owner's stream.
			Car remote = UnityEngine.Object.Instantiate(GameSettings.GetCarPrefab("PoliceSedan"));
			remote.carPhotonViewManager.OnPhotonInstantiate(new PhotonMessageInfo());
			Assert.Equal((Car.Mode.Remote, "PoliceSedan"), (remote.mode, remote.name));
			car.transform.position = new Vector3(30f, 0.4f, 40f);
			car.controller.throttleInput = 1f;
			car.controller.steerInput = -0.5f;
			// A writing stream takes the owner's position and inputs; a reading stream built from
			// its bytes feeds them to the copy.
			PhotonStream w = new PhotonStream(true, null);
			car.carPhotonViewManager.OnPhotonSerializeView(w, new PhotonMessageInfo());
			remote.carPhotonViewManager.OnPhotonSerializeView(new PhotonStream(false, w.ToArray()), new PhotonMessageInfo());
			float before = Vector3.Distance(remote.transform.position, car.transform.position);
			Frames(30);
			Assert.Equal((1f, -0.5f), (remote.controller.throttleInput, remote.controller.steerInput));
			// Over 30 frames the copy closes at least half the gap to the owner.
			Assert.True(Vector3.Distance(remote.transform.position, car.transform.position) < before / 2f);

			// Siren button and pause on the owner; the RPCs arrive on the copy.
			game.TogglePoliceSiren();
			Assert.True(car.policeSiren.isPlaying);
			remote.photonView.RPC("TogglePoliceSirenRPC", PhotonTargets.All, true);
			Assert.True(remote.policeSiren.isPlaying);
			// A second true leaves the siren playing, so the RPC sets the state rather than
			// flipping it.
			remote.photonView.RPC("TogglePoliceSirenRPC", PhotonTargets.All, true);
			Assert.True(remote.policeSiren.isPlaying);
			game.OnPaused(true);
			// Pausing on the owner hides its copy, and unpausing shows it again.
			remote.photonView.RPC("PausedRPC", PhotonTargets.All, true);
			Assert.False(remote.gameObject.activeSelf);
			remote.photonView.RPC("PausedRPC", PhotonTargets.All, false);
			Assert.True(remote.gameObject.activeSelf);

			// The connection drops: the left-room splash; "try again" reloads the scene and joins again.
			PhotonNetwork.Disconnect();
			Frames(10);
			Assert.True(game.onLeftRoomSplashScreen.shown);
			// Kept so the wait can tell the reloaded scene's Gameplay from this one.
			Gameplay first = game;
			game.OnLeftRoomSplashScreen_TryAgain();
			Assert.True(RunUntil(() => game != first && game.playerCar != null, 100));
			Assert.True(PhotonNetwork.inRoom);
		}
		finally
		{
			PhotonNetwork.Disconnect();
			Frames(2);
		}
	}

	[Fact]
	public void RaceHudAndSemaphore_FollowTheCountdownAndTheRace()
	{
		// Built in the active scene, with no challenge or game scene.
		Track t = BuildTrack(SceneManager.GetActiveScene());
		RaceController race = t.controller;
		GameObject[][] rows = { t.semaphore.firstLightsRow, t.semaphore.secondLightsRow, t.semaphore.thirdLightsRow };
		RaceHUD hud = RaceHud(new GameObject("UI"));
		hud.gameObject.SetActive(true);
		// Grid slot 2 shows as position P03.
		RaceDriver driver = Driver(race, 2);
		race.Init();
		hud.SetRaceController(race, driver);
		Assert.False(hud.hideControls[0].gameObject.activeSelf);
		Assert.Equal("|03", hud.raceLapsText.text);
		Assert.Equal("P03", hud.playerPositionText.text);
		// Whole seconds from here, so the times below read exactly.
		Frames(1, Mathf.Ceil(Time.time) - Time.time);

		// During the countdown the lights fill row by row; when racing starts they all go off and
		// the message clears.
		race.StartCountdown(3);
		Frames(3, 1f);
		Assert.Equal(new[] { true, false, false }, rows.Select(r => r[0].activeSelf));
		Assert.Equal("3", hud.messageText.text);
		Frames(2, 1f);
		Assert.Equal(new[] { true, true, true }, rows.Select(r => r[0].activeSelf));
		Assert.Equal("1", hud.messageText.text);
		Frames(3, 1f);
		Assert.Equal(RaceController.RaceState.Racing, race.raceState);
		Assert.Equal(new[] { false, false, false }, rows.Select(r => r[0].activeSelf));
		Assert.Equal(string.Empty, hud.messageText.text);

		// Crossing the line starts lap 1 and the race time; laps of 20 s, 15 s and 18 s follow.
		Action<int> lap = seconds =>
		{
			foreach (int i in new[] { 1, 2 }) Send(t.splits[i], "OnTriggerEnter", driver.GetComponent<Collider>());
			Frames(seconds, 1f);
			Send(t.splits[0], "OnTriggerEnter", driver.GetComponent<Collider>());
			Frames(1, 0f);
		};
		lap(0);
		Frames(3, 1f);
		// lap(0) only crosses the line, starting lap 1, so after 3 s both clocks read 3.
		Assert.Equal(("T00:03.000", "00:03.000"), (hud.raceTimeText.text, hud.lapTimeText.text));
		lap(17);
		Assert.Equal("T00:20.000", hud.lapTimeText.text);
		Frames(4, 1f);
		Assert.Equal("T00:20.000", hud.lapTimeText.text);
		Frames(2, 1f);
		// The finished 20 s lap stays on show for a while; then the running lap shows 6 s and race
		// time 26 s (20 + 6).
		Assert.Equal(("T00:26.000", "00:06.000"), (hud.raceTimeText.text, hud.lapTimeText.text));
		lap(9);
		// 6 + 9 = 15 s, 5 s under the best lap of 20.
		Assert.Equal("T00:15.000 (-5.000)", hud.lapTimeText.text);
		lap(18);
		// 18 s is 3 s over the best of 15; the third lap ends the race at 20 + 15 + 18 = 53 s.
		Assert.Equal(("T00:53.000", "T00:18.000 (+3.000)"), (hud.raceTimeText.text, hud.lapTimeText.text));
		Assert.NotEqual(string.Empty, hud.messageText.text);
		Frames(5, 1f);
		// Five seconds on, the race time stays at 53 and the finish message is cleared.
		Assert.Equal(("T00:53.000", string.Empty), (hud.raceTimeText.text, hud.messageText.text));
	}

	/// <summary>
	/// Each driver has its own box collider and rigidbody and starts moving when onRaceStart fires.
	/// </summary>
	static RaceDriver Driver(RaceController rc, int grid)
	{
		GameObject go = new GameObject("Driver" + grid);
		go.AddComponent<BoxCollider>();
		RaceDriver d = go.AddComponent<RaceDriver>();
		d.SetDriver(grid, "D" + grid, true, null, rc.track, 1, go.AddComponent<Rigidbody>(), go.transform, null, rc.gridDistance);
		rc.AddDriver(d);
		rc.onRaceStart.AddListener(d.StartRace);
		return d;
	}

	[Theory]
	[InlineData(1)]
	[InlineData(-1)]
	public void RaceRules_LapsCountOnlyInSplitOrder_PositionsFollowDistanceThenFinishOrder(int direction)
	{
		Track t = BuildTrack(SceneManager.GetActiveScene());
		RaceController rc = t.controller;
		RaceTrackSplit[] s = t.splits;
		rc.laps = 1;
		rc.direction = direction;
		RaceDriver a = Driver(rc, 1), b = Driver(rc, 2), c = Driver(rc, 3);
		rc.Init();
		Frames(1);
		rc.StartRace();
		Frames(1);
		a.transform.position += Vector3.forward * 20f;
		c.transform.position += Vector3.forward * 40f;
		Frames(2);
		Assert.Equal((2, 3, 1), (a.position, b.position, c.position));

		Send(s[1], "OnTriggerEnter", b.GetComponent<Collider>());
		Assert.Equal(0, b.lap);
		Send(s[0], "OnTriggerEnter", b.GetComponent<Collider>());
		Assert.Equal(1, b.lap);
		Send(s[2], "OnTriggerEnter", b.GetComponent<Collider>());
		Send(s[0], "OnTriggerEnter", b.GetComponent<Collider>());
		Assert.Equal(1, b.lap);
		foreach (int i in new[] { 1, 2, 0 }) Send(s[i], "OnTriggerEnter", b.GetComponent<Collider>());
		Assert.Equal((2, RaceController.RaceState.Finish, 1), (b.lap, rc.raceState, b.finalPosition));
		Frames(1);
		Assert.Equal((3, 1, 2), (a.position, b.position, c.position));
	}
}
