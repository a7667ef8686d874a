/*
 * Plays whole game scenarios against Gameplay: each test starts GameScene through
 * GameScene.LoadSceneAsync, lets the sceneLoaded handler build the scene with BuildGameScene, runs
 * frames, and then checks cars, chase states, saved prefs and credits. The handler reads the setUp
 * field at load time, so StartGame must store a test's scene additions before it loads. The
 * gameplay field holds whatever the latest GameScene load built. Helpers act for the physics
 * engine: Collide delivers OnCollisionEnter, RunChase starts a chase and places the player, and
 * Coins builds collectable groups. The credit sums below start from 10000, the balance before any
 * reward.
 */
using System;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game scene: the engine's part builds the scene's objects with the
/// references Gameplay reads when GameScene loads, then runs frames.
/// </summary>
public class GameplayTests : GameSceneTest
{
	/// <summary>
	/// Null until a GameScene load builds it; each later load replaces it.
	/// </summary>
	Gameplay gameplay;
	/// <summary>
	/// Read by the handler when the scene loads, not when StartGame is called.
	/// </summary>
	Action<Gameplay, GameObject> setUp;
	GameManager gameManager { get { return gameplay.gameManager; } }
	VehicleCameraController cameraController { get { return gameplay.cameraController; } }
	VehicleETCInput input { get { return gameplay.input; } }

	public GameplayTests()
	{
		// The handler is filtered by name, so the menu and city scenes, which load along the way,
		// build nothing here.
		OnSceneLoaded((scene, mode) => { if (scene.name == GameScene.sceneName) gameplay = BuildGameScene(scene, setUp); });
	}

	// ---- the engine's part ----

	Gameplay StartGame(AppConst.GameMode mode, Action<Gameplay, GameObject> sceneSetUp = null)
	{
		// Assigned before the load starts, because the handler may fire during the frames below.
		setUp = sceneSetUp;
		GameScene.LoadSceneAsync(mode);
		// 20 frames at the default 1/30 s give the asynchronous load time to finish and the scene
		// to wake.
		Frames(20);
		return gameplay;
	}

	/// <summary>
	/// All three selections are written, so the same car is used whichever one the chosen mode
	/// reads.
	/// </summary>
	static void SelectCar(string name)
	{
		PlayerPrefsObject.selectedCar(name);
		PlayerPrefsObject.selectedCivilCar(name);
		PlayerPrefsObject.selectedPoliceCar(name);
	}

	static Car[] Cars(Car.Mode mode)
	{
		// Searches all live cars and keeps those in the given mode; police and thief AI cars are
		// found this way.
		return UnityEngine.Object.FindObjectsOfType<Car>().Where(c => c.mode == mode).ToArray();
	}

	// What the physics engine sends to every script on target when other runs into it.
	static void Collide(Component target, Component other, float speed)
	{
		// The relative velocity points along +z with length speed, so the speed argument sets how
		// hard the hit is.
		Collision collision = new Collision(other.gameObject, Vector3.forward * speed, other.GetComponentInChildren<Collider>());
		// Only the scripts on target's own object receive the message; its children get nothing.
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>()) mb.Send("OnCollisionEnter", collision);
	}

	// Bumps the police car to start a chase, puts the player where the chase ends (far away: an
	// escape; beside the police car at a stop: a catch) and runs on until the splash has paid.
	void RunChase(bool escape, Vector3? at = null)
	{
		// A bump at 5 m/s is enough to start the chase, which the next assertion checks before
		// anything moves.
		Car player = gameplay.playerCar;
		Car police = Cars(Car.Mode.Police)[0];
		Collide(police, player, 5f);
		Assert.Equal(Gameplay.ThiefModeState.Chase, gameplay.thiefModeState);
		// Zeroing the velocity keeps the car where it is placed; a catch needs the player standing
		// still.
		player.controller.cachedRigidbody.velocity = Vector3.zero;
		// An escape parks the player 200 m behind the origin, far from the patrol at z 30. A catch
		// puts it 3 m to the police car's right. at overrides both.
		player.transform.position = at ?? (escape ? new Vector3(0f, 0.4f, -200f) : police.transform.position + Vector3.right * 3f);
		// An escape runs 250 frames of 0.1 s, which is 25 s; a catch runs 70, which is 7 s.
		Frames(escape ? 250 : 70, 0.1f);
	}

	static GameSettings.GameLevel SavedLevel(string key)
	{
		// A fresh GameLevel is returned when the key was never saved.
		return PlayerPrefsHelper.GetObject(key, new GameSettings.GameLevel());
	}

	static CollectableGroup Coins(GameObject parent, CollectableGroup.CollectableGroupId id, int count)
	{
		GameObject go = new GameObject(id.ToString());
		// The group stays inactive while its coins are added, so when CollectableGroup wakes it
		// sees all of them.
		go.SetActive(false);
		// A null parent leaves the group at the top level, as the save test does when it rebuilds
		// groups between simulated scene loads.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		CollectableGroup group = go.AddComponent<CollectableGroup>();
		group.collectableGroupId = id;
		group.onPickUp = new CollectableGroup.CollectableGroupEvent();
		for (int i = 0; i < count; i++)
		{
			Child<BoxCollider>(group.gameObject, "Coin" + i);
			// Each Child call appends a coin, so GetChild(i) is coin i and ids run 0 to count-1 in
			// child order.
			group.transform.GetChild(i).gameObject.AddComponent<CollectableItem>().id = i;
		}
		go.SetActive(true);
		return group;
	}

	// ---- scenarios ----

	[Fact]
	public void GameSceneStart_SpawnsSelectedCarInTheCityAndHidesLoading_NoCarGoesToMenu()
	{
		// The first start has no car selected, so the game goes back to the menu and the game
		// scene never plays.
		LoadingPanel loading = Build<LoadingPanel>("LoadingPanel");
		StartGame(AppConst.GameMode.Thief);
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);

		SelectCar("Hatchback");
		StartGame(AppConst.GameMode.Thief, (g, root) =>
		{
			// The spawn point is 2 m up and pitched 10°; the player ends at height 0.4 facing yaw
			// 90, so only x, z and yaw are taken from the spawn.
			g.spawnPoints[0].position = new Vector3(5f, 2f, 7f);
			g.spawnPoints[0].rotation = Quaternion.Euler(10f, 90f, 0f);
		});

		Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
		// The city scene is loaded next to GameScene rather than replacing it.
		Assert.True(SceneManager.GetSceneByName(AppConst.citySceneName).isLoaded);
		Assert.Equal(AppConst.GameMode.Thief, gameplay.gameMode);
		Car player = gameplay.playerCar;
		Assert.Equal("PlayerCar_Hatchback", player.name);
		Assert.Equal(Car.Mode.Player, player.mode);
		Assert.Equal(new Vector3(5f, 0.4f, 7f), player.transform.position);
		Assert.Equal(90f, player.transform.eulerAngles.y, 2);
		Assert.Same(player.transform, cameraController.target);
		// The map's first child is the marker made for the player, named after the car object.
		Assert.Equal("Marker_PlayerCar_Hatchback", gameplay.map.transform.GetChild(0).name);
		Assert.False(gameplay.policeSirenButton.gameObject.activeSelf);
		Assert.False(loading.gameObject.activeSelf);
	}

	[Fact]
	public void ThiefMode_SpeedingInSightStartsChase_EscapeCountedAndPaidOnce()
	{
		SelectCar("Hatchback");
		StartGame(AppConst.GameMode.Thief);
		Car player = gameplay.playerCar;
		Car police = Cars(Car.Mode.Police).Single();
		Assert.Equal(VehiclePoliceAI.State.Patrol, police.policeAI.policeState);

		// The player starts at the origin, 30 m behind the patrolling police car, and drives at 30
		// m/s.
		player.controller.cachedRigidbody.velocity = Vector3.forward * 30f;
		Frames(10, 0.1f);
		// After 1 s of speeding the infringement is flagged, but the chase has not started yet.
		Assert.True(gameplay.isInInfregement);
		Assert.Equal(Gameplay.ThiefModeState.Free, gameplay.thiefModeState);
		Frames(15, 0.1f);
		// After 2.5 s of unbroken speeding in sight, the chase has started.
		Assert.Equal(Gameplay.ThiefModeState.Chase, gameplay.thiefModeState);
		Assert.Equal(VehiclePoliceAI.State.Chase, police.policeAI.policeState);
		Assert.True(police.IsPoliceSirenPlaying());

		// Out of every police car's sight: the escape countdown runs out after the minimum chase.
		player.controller.cachedRigidbody.velocity = Vector3.zero;
		player.transform.position = new Vector3(0f, 0.4f, -200f);
		Frames(250, 0.1f);

		Assert.Equal(Gameplay.ThiefModeState.Free, gameplay.thiefModeState);
		Assert.Equal(VehiclePoliceAI.State.Patrol, police.policeAI.policeState);
		Assert.False(police.IsPoliceSirenPlaying());
		Assert.Equal(1, gameplay.escapeCount);
		Assert.Equal(0, gameplay.catchesCount);
		Assert.Equal(1, PlayerPrefsObject.numberOfEscapes());
		Assert.Equal(1, PlayerPrefsObject.chaseCount());
		// The escape is recorded at about 20 s, inside the 25 s that were run.
		Assert.InRange(PlayerPrefsObject.fastestEscape(), 19f, 21f);
		Assert.False(gameplay.restoringAfterChase);
		// Escape: 1500 + round(1500 * level 0.5) * |class C - 3|.
		Assert.Equal(12250, PlayerPrefsObject.credits());
		Assert.Equal("2250 (+750)", gameplay.creditsInfoText.text);
		Assert.False(gameplay.escapingPanel.gameObject.activeSelf);
		// The win is saved and the police re-levelled at once: level 0.55.
		Assert.Equal("0.50", SavedLevel("policeGameLevel").level);
		Assert.True(SavedLevel("policeGameLevel").won);
		// Lerp(1, 2.5, 0.55) = 1 + 1.5 × 0.55 = 1.825, while the saved string still holds 0.50,
		// the level the chase was played at.
		Assert.Equal(Mathf.Lerp(1f, 2.5f, 0.55f), police.policeAI.tireFriction, 3);

		// Ten more seconds leave the balance unchanged, so the escape pays out only once.
		Frames(100, 0.1f);
		Assert.Equal(12250, PlayerPrefsObject.credits());
	}

	[Fact]
	public void PoliceMode_RammingCatchesTheThief_AnEscapedThiefCosts()
	{
		SelectCar("PoliceSedan");
		StartGame(AppConst.GameMode.Police);
		Car player = gameplay.playerCar;
		Car thief = Cars(Car.Mode.Thief).Single();
		// The thief waits for the police before fleeing, and the stamina bar stays hidden until
		// the chase.
		Assert.Equal(VehicleThiefAI.State.FindPolice, thief.thiefAI.thiefState);
		Assert.False(gameplay.thiefStaminiaBar.gameObject.activeSelf);

		// A 10 m/s bump starts the escape without using up stamina; the 40 m/s hits that follow
		// each take a third.
		Collide(thief, player, 10f);
		Assert.Equal(VehicleThiefAI.State.Escaping, thief.thiefAI.thiefState);
		Assert.True(gameplay.thiefStaminiaBar.gameObject.activeSelf);
		Assert.True(gameplay.radar.gameObject.activeSelf);
		Collide(thief, player, 40f);
		// Stamina goes from 1 to 0.66 after one hard hit and reaches 0 after the third.
		Assert.Equal(0.66f, gameplay.thiefStaminiaBar.fillImage.fillAmount, 3);
		Collide(thief, player, 40f);
		Collide(thief, player, 40f);
		Assert.Equal(0f, gameplay.thiefStaminiaBar.fillImage.fillAmount);
		Frames(30, 0.1f);

		// Caught: 1500 + round(1500 * level 0.75); a new thief takes the old one's place.
		Assert.Equal(12625, PlayerPrefsObject.credits());
		// The played level 0.75 is saved with won set; the next thief plays at 0.80, as the escape
		// below shows.
		Assert.Equal("0.75", SavedLevel("thiefGameLevel").level);
		Assert.True(SavedLevel("thiefGameLevel").won);
		Assert.False(gameplay.thiefStaminiaBar.gameObject.activeSelf);
		Car next = Cars(Car.Mode.Thief).Single();
		Assert.NotSame(thief, next);

		Collide(next, player, 10f);
		// The new thief is put 100 m ahead; the 9 s that follow cover the 5 s it needs out of
		// radius and sight.
		next.transform.position = player.transform.position + Vector3.forward * 100f;
		Frames(90, 0.1f);
		// Escaped after 5 s out of radius and sight: 500 + round(500 * level 0.80).
		Assert.Equal(12625 - 900, PlayerPrefsObject.credits());
		Assert.Equal("0.80", SavedLevel("thiefGameLevel").level);
		Assert.False(SavedLevel("thiefGameLevel").won);
	}

	[Fact]
	public void PauseResumeExit_TimeStopsStatsSavedAndCancelLeavesToMenu()
	{
		SelectCar("Hatchback");
		PlayerPrefsObject.volume(0.7f);
		StartGame(AppConst.GameMode.Thief);
		// Moving 50 m back and running one frame adds 50 m to the distance driven, which Pause
		// saves.
		gameplay.playerCar.transform.position += Vector3.back * 50f;
		Frames(1);

		gameManager.Pause();
		Assert.Equal(0f, Time.timeScale);
		// Pause mutes the listener; Resume restores the 0.7 saved in the prefs, not 1.
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(gameManager.pausePanel.activeSelf);
		Assert.Equal(50f, PlayerPrefsObject.totalDistance(), 2);
		gameManager.Resume();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.7f, AudioListener.volume);
		Assert.False(gameManager.pausePanel.activeSelf);

		// A connection is started, so CancelConnection has something to cancel; it disconnects and
		// goes back to the menu within 8 frames.
		PhotonNetwork.ConnectUsingSettings(AppConst.GetPhotonGameVersionSettings());
		gameManager.CancelConnection();
		Frames(8);
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void StatsDistanceRewardAndCoins_LoadedPaidAndSaved()
	{
		SelectCar("Hatchback");
		PlayerPrefsObject.totalDistance(9990f);
		PlayerPrefsObject.chaseCount(3);
		PlayerPrefsObject.numberOfEscapes(1);
		CollectableGroup gold = null;
		StartGame(AppConst.GameMode.Thief, (g, root) =>
		{
			gold = Coins(root, CollectableGroup.CollectableGroupId.CollectableGroup_0, 2);
			gold.onPickUp.AddListener(g.GoldCollectablesGroup_OnPickUp);
			g.collectableGroups = new[] { gold };
		});
		// The catch count is the loaded chases minus the escapes: 3 − 1 = 2.
		Assert.Equal(2, gameplay.catchesCount);
		Car player = gameplay.playerCar;

		// 9990 + 20 = 10010 m crosses the 10 km mark, which pays 1000 and shows "10km, 1000".
		player.transform.position += Vector3.back * 20f;
		Frames(1);
		Assert.Equal(11000, PlayerPrefsObject.credits());
		Assert.Equal("10km, 1000", gameplay.creditsInfoText.text);
		Assert.True(gameplay.creditsInfoPanel.gameObject.activeSelf);
		Assert.Equal(11000.ToString("N0", LocalizationHelper.cultureInfo), gameplay.creditsText.text);

		CollectableItem coin = gold.GetComponentsInChildren<CollectableItem>()[1];
		// The coin is handed the player's own collider, which makes the player its collector.
		Send(coin, "OnTriggerEnter", player.GetComponentInChildren<Collider>());
		Frames(1);
		Assert.True(coin == null);
		// The coin object is gone by the next frame, and 500 credits are added to 11000.
		Assert.Equal(11500, PlayerPrefsObject.credits());
		int remaining, total;
		bool done;
		CollectableGroup.GetCollectableGroupStatus(CollectableGroup.CollectableGroupId.CollectableGroup_0, out remaining, out total, out done);
		Assert.Equal(new object[] { 1, 2, false }, new object[] { remaining, total, done });
		// 16 s later the distance-reward info panel has hidden itself.
		Frames(160, 0.1f);
		Assert.False(gameplay.creditsInfoPanel.gameObject.activeSelf);

		gameManager.Pause();
		// The distance is saved on pause: 9990 + 20 = 10010.
		Assert.Equal(10010f, PlayerPrefsObject.totalDistance(), 1);
	}

	[Fact]
	public void InGameControls_SirenCameraRearViewUnitSteeringAndOutOfBounds()
	{
		SelectCar("PoliceSedan");
		Toggle mph = null;
		Dropdown steering = null;
		BoundingTrigger bounds = null;
		StartGame(AppConst.GameMode.Police, (g, root) =>
		{
			// These controls are wired in setUp, before the scene wakes, just as their listeners
			// would be in the saved scene.
			mph = Child<Toggle>(root, "MphToggle");
			mph.onValueChanged.AddListener(g.MPHUnitToggle);
			steering = Child<Dropdown>(root, "Steering");
			steering.options.Add(new Dropdown.OptionData("Joystick"));
			steering.options.Add(new Dropdown.OptionData("Buttons"));
			steering.onValueChanged.AddListener(g.SetSteeringMode);
			bounds = Child<BoundingTrigger>(root, "Bounds");
			bounds.onTrigger.AddListener(g.OnBoundingTrigger);
		});
		Car player = gameplay.playerCar;
		Assert.True(gameplay.policeSirenButton.gameObject.activeSelf);

		// Only in police mode are the siren button and the car's police lights present; toggling
		// the siren also turns the roof lights on.
		gameplay.TogglePoliceSiren();
		Assert.True(player.IsPoliceSirenPlaying());
		Assert.True(player.policeLights[0].gameObject.activeSelf);

		// The camera button cycles to the cabin view: interior shown, roof lights off.
		cameraController.mode = VehicleCameraController.Mode.Free;
		ETCInput.SetButton(input.cameraButton, true);
		Frames(2);
		ETCInput.SetButton(input.cameraButton, false);
		Assert.Equal(VehicleCameraController.Mode.AttachTo, cameraController.mode);
		Assert.True(player.carInterior.activeSelf);
		Assert.False(player.policeLights[0].gameObject.activeSelf);

		Camera main = cameraController.GetComponent<Camera>();
		// The rear-view camera replaces the main one only while the button is held.
		ETCInput.SetButton(input.rearViewButton, true);
		Frames(1);
		Assert.True(player.rearViewCamera.enabled);
		Assert.False(main.enabled);
		ETCInput.SetButton(input.rearViewButton, false);
		Frames(1);
		Assert.False(player.rearViewCamera.enabled);
		Assert.True(main.enabled);

		mph.isOn = true;
		Assert.Equal(MathHelper.abbreviation_MPH, gameplay.unitSpeedLabel);
		Assert.Equal(1, PlayerPrefsObject.unit());
		// Option 1 is "Buttons"; the Dropdown setter raises the event, and SetSteeringMode swaps
		// the control sets and saves the choice.
		steering.value = 1;
		Assert.True(input.buttonsControls.activeSelf);
		Assert.False(input.joystickControls.activeSelf);
		Assert.Equal(VehicleETCInput.SteeringMode.Buttons, PlayerPrefsObject.steeringMode());
		ETCInput.SetButton(input.steerRightButton, true);
		Frames(1);
		ETCInput.SetButton(input.steerRightButton, false);
		// Holding steer right for one frame gives full right steering, 1.
		Assert.Equal(1f, player.controller.steerInput);

		// Out of bounds: the car is stopped and put back at the origin; anything else is removed.
		player.transform.position = new Vector3(900f, -40f, 900f);
		player.controller.cachedRigidbody.velocity = Vector3.down * 20f;
		Send(bounds, "OnTriggerExit", player.GetComponentInChildren<Collider>());
		Assert.Equal(Vector3.up * 1.5f, player.transform.position);
		Assert.Equal(Vector3.zero, player.controller.cachedRigidbody.velocity);
		Assert.Equal(0f, player.controller.steerInput);
		BoxCollider junk = new GameObject("Junk").AddComponent<BoxCollider>();
		// A collider with no car entering the bounds trigger is destroyed by the next frame.
		Send(bounds, "OnTriggerEnter", junk);
		Frames(1);
		Assert.True(junk == null);
	}

	[Fact]
	public void HudReadouts_SpeedDistanceChasesGaugeUnitAndPanels()
	{
		SelectCar("Hatchback");
		// Saved unit 1 is MPH, which is why the mph toggle comes up on and the kmh one off.
		PlayerPrefsObject.unit(1);
		PlayerPrefsObject.chaseCount(3);
		PlayerPrefsObject.numberOfEscapes(1);
		PlayerPrefsObject.chaseElapsedTime(75.5f);
		Text speed = null, distance = null, chases = null, allowedTime = null;
		Gauge gauge = null;
		Toggle kmh = null, mph = null;
		StartGame(AppConst.GameMode.Thief, (g, root) =>
		{
			Func<HUD.Type, Text> hud = type =>
			{
				Text text = Child<Text>(root, type.ToString());
				HUD h = text.gameObject.AddComponent<HUD>();
				h.gameplay = g;
				h.type = type;
				return text;
			};
			speed = hud(HUD.Type.Speed);
			distance = hud(HUD.Type.TotalDistance);
			chases = hud(HUD.Type.ChaseCounts);
			allowedTime = hud(HUD.Type.AllowedSpeedElapsedTime);
			gauge = Child<Gauge>(root, "Gauge", true);
			gauge.gameplay = g;
			gauge.arrow = Child<RectTransform>(gauge.gameObject, "Arrow");
			kmh = Child<Toggle>(root, "Kmh");
			kmh.gameObject.AddComponent<UnitUI>().unit = MathHelper.Unit.Kmh;
			mph = Child<Toggle>(root, "Mph");
			mph.gameObject.AddComponent<UnitUI>().unit = MathHelper.Unit.MPH;
		});
		Car player = gameplay.playerCar;
		Assert.False(kmh.isOn);
		Assert.True(mph.isOn);
		Assert.False(gameplay.connectionLoadingPanel.gameObject.activeSelf);
		Assert.False(gameplay.radar.gameObject.activeSelf);

		// 10 m/s is 36 km/h, about 22.4 mph, shown as "22"; 1500 m is about 0.93 mi, shown as "0.9
		// Mi".
		player.controller.cachedRigidbody.velocity = Vector3.forward * 10f;
		player.transform.position += Vector3.back * 1500f;
		Frames(60);
		Assert.Equal("22", speed.text);
		Assert.Equal("0.9 Mi", distance.text);
		// "3 (1/2)" means 3 chases: 1 escape and 3 − 1 = 2 catches.
		Assert.Equal("3 (1/2)", chases.text);
		// 75.5 s is formatted as minutes, seconds and milliseconds: 01:15.500.
		Assert.Equal("01:15.500", allowedTime.text);
		// The needle angle is lerped across the gauge's range by the fraction of maximum RPM, then
		// offset; it is compared as an angle, so wrap-around does not matter.
		float needle = Mathf.Lerp(gauge.fromAngle, gauge.toAngle, Mathf.Clamp01(player.engineRPM / player.maxEngineRPM)) + gauge.angleOffset;
		Assert.True(player.engineRPM > 0f);
		Assert.Equal(0f, Mathf.DeltaAngle(needle, gauge.arrow.eulerAngles.z), 0);

		gameplay.KmhUnitToggle(true);
		Frames(1);
		// After switching to km/h, the same 10 m/s reads 36 and 1500 m reads "1.5 Km".
		Assert.Equal("36", speed.text);
		Assert.Equal("1.5 Km", distance.text);
	}

	[Fact]
	public void ConnectionLoadingPanel_ShownFromZeroWhileConnecting_HiddenOnceInARoom()
	{
		SelectCar("Hatchback");
		GameScene.LoadSceneAsync(AppConst.GameMode.Multiplayer);
		// Up to 10 frames are stepped one at a time, so the panel is caught at 0 before the
		// connection makes progress.
		Assert.True(RunUntil(() => gameplay != null && gameplay.connectionLoadingPanel.gameObject.activeSelf, 10, 1f / 30f));
		Assert.Equal(0f, gameplay.connectionLoadingPanel.progressBarValue);
		Assert.Null(gameplay.playerCar);
		Frames(10);
		// Ten frames later the player is in a room, the panel is hidden and the car has spawned.
		Assert.True(PhotonNetwork.inRoom);
		Assert.False(gameplay.connectionLoadingPanel.gameObject.activeSelf);
		Assert.NotNull(gameplay.playerCar);
		// GameTest's constructor does not reset the network, so the test disconnects before it
		// ends.
		PhotonNetwork.Disconnect();
		Frames(1);
	}

	[Fact]
	public void Radar_TurnsItsMarkersTowardTheirTargets()
	{
		Build<Camera>("MainCamera", c => c.gameObject.tag = "MainCamera");
		Image template = Build<Image>("Marker", i => i.gameObject.AddComponent<RectTransform>());
		Radar radar = Build<Radar>("Radar", r =>
		{
			r.gameObject.AddComponent<RectTransform>();
			r.markerTemplate = template;
		});
		Transform ahead = new GameObject("Ahead").transform;
		ahead.position = new Vector3(0f, 5f, 50f);
		Transform behind = new GameObject("Behind").transform;
		behind.position = new Vector3(-10f, 0f, -20f);
		// Both targets have no car or scene around them; the radar needs only the main camera
		// built above.
		Radar.RadarMarker a = radar.AddMarker(ahead), b = radar.AddMarker(behind);
		Frames(1);

		// Radius: the radar's height plus the marker's (100 + 100); ahead is straight up, a target
		// behind on the left is pinned to the left edge; each marker lies tangent to the circle.
		Assert.Equal(0f, a.marker.rectTransform.anchoredPosition3D.x, 3);
		Assert.Equal(200f, a.marker.rectTransform.anchoredPosition3D.y, 3);
		Assert.Equal(-200f, b.marker.rectTransform.anchoredPosition3D.x, 3);
		Assert.Equal(0f, b.marker.rectTransform.anchoredPosition3D.y, 3);
		// With the markers tangent, the one at the top has its right axis along −x and the one on
		// the left edge has it along −y.
		Assert.Equal(-1f, a.marker.rectTransform.right.x, 3);
		Assert.Equal(-1f, b.marker.rectTransform.right.y, 3);

		radar.RemoveMarker(behind);
		Frames(1);
		// RemoveMarker destroys the marker's image by the next frame.
		Assert.True(b.marker == null);
	}

	// ---- the rules these scenarios rest on ----

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ThiefMode_CatchCountdownEndsAsCatched_AlsoAtAnActiveBarricadeLastInTheArray(bool atBarricade)
	{
		SelectCar("Hatchback");
		Barricade standing = null;
		StartGame(AppConst.GameMode.Thief, (g, root) =>
		{
			// The disabled barricade comes first and lies far away, so only the active one last in
			// the array can count.
			Barricade disabled = Child<Barricade>(root, "Disabled");
			disabled.enabled = false;
			disabled.transform.position = new Vector3(500f, 0f, 500f);
			standing = Child<Barricade>(root, "Standing");
			standing.transform.position = new Vector3(0f, 0f, -100f);
			g.barricades = new[] { disabled, standing };
		});
		// Either the default catch beside the police car or a stop at the standing barricade, 100
		// m behind the start.
		RunChase(false, atBarricade ? new Vector3(0f, 0.4f, -100f) : (Vector3?)null);

		Assert.Equal(Gameplay.ThiefModeState.Free, gameplay.thiefModeState);
		Assert.Equal(1, gameplay.catchesCount);
		Assert.Equal(0, gameplay.escapeCount);
		Assert.Equal(0, PlayerPrefsObject.numberOfEscapes());
		Assert.True(gameplay.restoringAfterChase);
		// Caught: -(500 + round(500 * 0.5)); the loss is saved, police re-levelled to 0.45.
		Assert.Equal(9250, PlayerPrefsObject.credits());
		Assert.False(SavedLevel("policeGameLevel").won);
		Assert.Equal(Mathf.Lerp(1f, 2.5f, 0.45f), Cars(Car.Mode.Police)[0].policeAI.tireFriction, 3);
		// The standing barricade is hidden after the catch in both cases.
		Assert.False(standing.gameObject.activeSelf);

		// Bumping the police within restorePoliceTime starts nothing; after it, a new chase.
		Car police = Cars(Car.Mode.Police)[0];
		Collide(police, gameplay.playerCar, 5f);
		Assert.Equal(Gameplay.ThiefModeState.Free, gameplay.thiefModeState);
		// 20 s later the restore window has passed, and the same bump starts a chase.
		Frames(200, 0.1f);
		Collide(police, gameplay.playerCar, 5f);
		Assert.Equal(Gameplay.ThiefModeState.Chase, gameplay.thiefModeState);
	}

	[Theory]
	[InlineData(30f, false, true)]
	[InlineData(80f, false, false)]
	[InlineData(30f, true, false)]
	public void ThiefMode_ChaseStartsOnlyAfterUnbrokenSpeedingInSight(float policeDistance, bool slowDownMidway, bool chase)
	{
		SelectCar("Hatchback");
		StartGame(AppConst.GameMode.Thief);
		Rigidbody body = gameplay.playerCar.controller.cachedRigidbody;
		// The patrol car sits near z 30, so the player starts 30 m or 80 m behind it, heading
		// toward it.
		gameplay.playerCar.transform.position = Cars(Car.Mode.Police)[0].transform.position + Vector3.back * policeDistance;
		body.velocity = Vector3.forward * 30f;
		Frames(12, 0.1f);
		// After 12 frames of 0.1 s at 30 m/s, 0.9 s is left at 30 m, while at 80 m the countdown
		// stays at 2 s because no police car sees the speeding.
		Assert.Equal(policeDistance < 60f ? 0.9f : 2f, gameplay.RemainingToReachAllowedMaxSpeed(), 1);
		if (slowDownMidway)
		{
			// A single frame below the limit breaks the run; the 1.2 s that follow are not enough
			// to reach the chase.
			body.velocity = Vector3.forward * 20f;
			Frames(1, 0.1f);
			body.velocity = Vector3.forward * 30f;
		}
		Frames(12, 0.1f);
		Assert.Equal(chase ? Gameplay.ThiefModeState.Chase : Gameplay.ThiefModeState.Free, gameplay.thiefModeState);
	}

	[Fact]
	public void DistanceReward_OncePerTenKmCrossedAboveTheLoadedDistance()
	{
		SelectCar("Hatchback");
		PlayerPrefsObject.totalDistance(23400f);
		StartGame(AppConst.GameMode.Thief);
		Transform player = gameplay.playerCar.transform;
		// 23400 + 6500 = 29900 m crosses no new 10 km mark, since 20 km was already passed when
		// the distance was loaded.
		player.position += Vector3.back * 6500f;
		Frames(1);
		Assert.Equal(10000, PlayerPrefsObject.credits());
		// 30100 m crosses 30 km, which pays 1000 once; the next 10 m pays nothing.
		player.position += Vector3.back * 200f;
		Frames(1);
		Assert.Equal(11000, PlayerPrefsObject.credits());
		player.position += Vector3.back * 10f;
		Frames(1);
		Assert.Equal(11000, PlayerPrefsObject.credits());
	}

	[Fact]
	public void Coins_SavedPerGroup_TakenCoinsStayGoneAndAFinishedGroupIsRemoved()
	{
		// A bare object with a collider child stands in for the car; the groups are given it as
		// their collector directly.
		Transform collector = new GameObject("Car").transform;
		Collider body = Child<BoxCollider>(collector.gameObject, "Body");
		CollectableGroup.CollectableGroupId a = CollectableGroup.CollectableGroupId.CollectableGroup_1, b = CollectableGroup.CollectableGroupId.CollectableGroup_2;
		CollectableGroup groupA = Coins(null, a, 2), groupB = Coins(null, b, 1);
		groupA.collector = groupB.collector = collector;
		CollectableItem stranger = groupA.GetComponentsInChildren<CollectableItem>()[1];
		// A collider that does not belong to the collector leaves the coin in place.
		Send(stranger, "OnTriggerEnter", new GameObject("Other").AddComponent<BoxCollider>());
		Send(groupA.GetComponentsInChildren<CollectableItem>()[0], "OnTriggerEnter", body);
		Send(groupB.GetComponentsInChildren<CollectableItem>()[0], "OnTriggerEnter", body);
		Frames(1);
		Assert.True(stranger != null);

		// The scene loaded again.
		UnityEngine.Object.DestroyNow(groupA.gameObject);
		UnityEngine.Object.DestroyNow(groupB.gameObject);
		groupA = Coins(null, a, 2);
		groupB = Coins(null, b, 1);
		Frames(1);
		// Group A keeps only coin 1, the one not taken, and the finished group B removes itself.
		Assert.Equal(new[] { 1 }, groupA.GetComponentsInChildren<CollectableItem>().Select(i => i.id));
		Assert.True(groupB == null);
		int remaining, total;
		bool done;
		CollectableGroup.GetCollectableGroupStatus(a, out remaining, out total, out done);
		Assert.Equal(new object[] { 1, 2, false }, new object[] { remaining, total, done });
		CollectableGroup.GetCollectableGroupStatus(b, out remaining, out total, out done);
		Assert.Equal(new object[] { 0, 1, true }, new object[] { remaining, total, done });
	}

	// The default level and the steps by a win or a loss are checked by the chase tests above.
	[Theory]
	[InlineData("1.00", true, 1f)]
	[InlineData("0.00", false, 0f)]
	public void DifficultyLevel_StaysWithinZeroToOne(string saved, bool won, float expected)
	{
		float level, friction, shape;
		// 1.00 after a win and 0.00 after a loss stay at the ends of the range rather than
		// stepping past them.
		GameSettings.GetLevel(new GameSettings.GameLevel { level = saved, won = won }, 20, 10, 1f, 2.5f, 0.5f, 1f, out level, out friction, out shape);
		Assert.Equal(expected, level, 4);
		// Friction follows the clamped level: 2.5 at level 1 and 1 at level 0.
		Assert.Equal(Mathf.Lerp(1f, 2.5f, expected), friction, 4);
	}

	[Theory]
	[InlineData(false, 2, 3, "skippable-video")]
	[InlineData(false, 3, 0, "rewarded-video")]
	[InlineData(true, 1, 3, "")]
	public void Exit_AdCycle_ThreeSkippableVideosThenARewardedOne(bool disabledAds, int count, int expected, string shown)
	{
		// AdManager's schedule is static and is not reset by GameTest, so one scheduled ad is
		// shown first when the last one scheduled was a video.
		if (AdManager.LastScheduledAdsWasVideo()) AdManager.ShowScheduledAd();
		SelectCar("Hatchback");
		StartGame(AppConst.GameMode.Thief);
		AdManager.disabledAds = disabledAds;
		AdManager.skippableVideoShowCount = count;

		// Count 2 shows a skippable video and becomes 3; count 3 shows the rewarded one and goes
		// back to 0; with ads disabled nothing is shown, yet the count still ends at 3.
		Assert.Equal(shown, ShownAds(gameManager.Exit));
		AdManager.disabledAds = false;
		Frames(5);
		Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
		Assert.Equal(expected, AdManager.skippableVideoShowCount);
	}

	[Fact]
	public void Car_GarageDisplayFreezesBothHorizontalAxes()
	{
		// A garage car comes straight from the prefab, with no scene or Gameplay around it.
		Car car = Car.InstantiateCar(GameSettings.GetCarPrefab("PoliceSedan"), Car.Mode.Garage);
		RigidbodyConstraints frozen = car.GetComponent<Rigidbody>().constraints;
		Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ, frozen);
	}
}
