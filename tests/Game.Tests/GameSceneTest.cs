/*
 * Builds the object tree that Gameplay expects when GameScene loads, for tests that play in that
 * scene. BuildGameScene makes an inactive root that carries the loading scene's handle, adds one
 * child per referenced piece through GameTest.Child, and fills every Gameplay, GameManager, input
 * and panel field; RaceHud adds the race HUD on an inactive object of its own. A test's setUp runs
 * while the root is still inactive, and only then is the root activated, so each component's Awake
 * finds its references already set. The caller decides when to build; GameplayTests does it from
 * its sceneLoaded handler.
 */
using System;
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Tests that play in the game scene, whose objects the engine's part builds when GameScene loads.</summary>
public abstract class GameSceneTest : GameTest
{
	/// <summary>
	/// The game scene as saved, with every reference Gameplay reads: the player spawns at the origin
	/// facing +z, one police car patrols 30 m ahead, the thief's route runs 10 m ahead. setUp adds a
	/// test's own pieces before the scene wakes.
	/// </summary>
	protected static Gameplay BuildGameScene(Scene scene, Action<Gameplay, GameObject> setUp = null)
	{
		GameObject root = new GameObject("GameScene");
		// The root stays inactive until the end, so no child added below runs Awake or OnEnable
		// before all the fields are assigned.
		root.SetActive(false);
		// The root takes the handle of the scene passed in by the sceneLoaded callback, not the
		// handle of whichever scene is active.
		root.sceneHandle = scene.handle;
		Camera camera = Child<Camera>(root, "MainCamera");
		// The tag lets Camera.main pick this camera ahead of any other enabled camera.
		camera.gameObject.tag = "MainCamera";
		Gameplay g = Child<Gameplay>(root, "Gameplay");
		g.cameraController = camera.gameObject.AddComponent<VehicleCameraController>();
		g.playerCarMarker = Child<RectTransform>(root, "PlayerMarker");
		g.driverCarMarker = Child<RectTransform>(root, "DriverMarker");
		g.thiefCarMarker = Child<RectTransform>(root, "ThiefMarker");
		g.policeCarMarker = Child<RectTransform>(root, "PoliceMarker");
		g.policeSirenButton = Child<RectTransform>(root, "SirenButton");
		g.spawnPoints = new[] { Child<Transform>(root, "SpawnPoint") };
		// ui is true for Credits, Radar and Map because those components are not UIBehaviours and
		// would otherwise get no RectTransform.
		g.creditsText = Child<CreditsText>(root, "Credits", true);
		g.creditsInfoPanel = Child<RectTransform>(root, "CreditsInfo");
		g.creditsInfoText = Child<Text>(g.creditsInfoPanel.gameObject, "Text");
		g.creditsAudio = Child<AudioSource>(root, "CreditsAudio");
		g.radar = Child<Radar>(root, "Radar", true);
		g.radar.markerTemplate = Child<Image>(root, "RadarMarker");
		g.collectableGroups = new CollectableGroup[0];
		// GameManager and Gameplay point at each other, so both links are set here before either
		// one wakes.
		GameManager m = g.gameManager = Child<GameManager>(root, "GameManager");
		m.gameplay = g;
		m.pausePanel = Child<RectTransform>(root, "PausePanel").gameObject;
		m.atlasMaterial = new Material();
		m.mipmapsAtlasTexture = new Texture2D(1, 1);
		m.noMipmapsAtlasTexture = new Texture2D(1, 1);
		g.photonManager = Child<PhotonManager>(root, "PhotonManager");
		g.input = Child<VehicleETCInput>(root, "Input");
		g.input.cameraController = g.cameraController;
		g.input.joystickControls = Child<Transform>(root, "Joystick").gameObject;
		g.input.buttonsControls = Child<Transform>(root, "Buttons").gameObject;
		g.map = Child<Map>(root, "Map", true);
		g.infoPanel = Child<RectTransform>(root, "InfoPanel");
		g.patrolCircuits = new[] { Spline(root, "PatrolCircuit", new Vector3(0f, 0f, 30f), new Vector3(4f, 0f, 30f)) };
		g.mainSpline = Spline(root, "MainSpline", new Vector3(0f, 0f, 10f), new Vector3(5f, 0f, 10f));
		g.catchingSplashScreen = Child<AlphaTransition>(root, "CatchingSplash");
		g.escapingPanel = Child<AlphaTransition>(root, "EscapingPanel");
		g.thiefCatchedSplashScreen = Child<AlphaTransition>(root, "ThiefCatchedSplash");
		g.thiefEscapedSplashScreen = Child<AlphaTransition>(root, "ThiefEscapedSplash");
		g.carTestEndSplashScreen = Child<AlphaTransition>(root, "CarTestEndSplash");
		g.onLeftRoomSplashScreen = Child<AlphaTransition>(root, "LeftRoomSplash");
		g.barricades = new Barricade[0];
		// One police car, which is why the tests find it with Cars(Police)[0] or Single().
		g.policeCarsNum = 1;
		g.thiefStaminiaBar = Child<StaminiaBar>(root, "StaminiaBar");
		g.thiefStaminiaBar.fillImage = Child<Image>(g.thiefStaminiaBar.gameObject, "Fill");
		g.connectionLoadingPanel = Child<ConnectionLoadingPanel>(root, "ConnectionLoading");
		g.connectionLoadingPanel.progressBarImage = Child<Image>(g.connectionLoadingPanel.gameObject, "Bar");
		ChallengeLoadingPanel loading = g.challengeLoadingPanel = Child<ChallengeLoadingPanel>(root, "ChallengeLoading");
		loading.fade = loading.gameObject.AddComponent<Fade>();
		loading.progressBarImage = Child<Image>(loading.gameObject, "Bar");
		g.challengeManager = Child<ChallengeManager>(root, "ChallengeManager");
		g.challengeManager.loadingPanel = loading;
		// The challenge manager is switched off inside the still-inactive root, so activating the
		// root does not wake it.
		g.challengeManager.gameObject.SetActive(false);
		g.raceHUD = RaceHud(root);
		// setUp runs while everything is still asleep, so the objects it adds and the listeners it
		// wires are in place for the first Awake.
		if (setUp != null) setUp(g, root);
		root.SetActive(true);
		return g;
	}

	/// <summary>The race HUD, left inactive, and the controls it hides while it shows.</summary>
	protected static RaceHUD RaceHud(GameObject root)
	{
		GameObject go = Child<RectTransform>(root, "RaceHUD").gameObject;
		// The object is deactivated before RaceHUD is added, so the HUD's Awake waits until
		// something activates it, even after the root wakes.
		go.SetActive(false);
		RaceHUD hud = go.AddComponent<RaceHUD>();
		hud.raceLapsText = Child<Text>(go, "Laps");
		hud.raceElapsedLapsText = Child<Text>(go, "ElapsedLaps");
		hud.raceTimeText = Child<Text>(go, "Time");
		hud.playerPositionText = Child<Text>(go, "Position");
		hud.lapTimeText = Child<Text>(go, "LapTime");
		hud.playerElapsedLapsText = Child<Text>(go, "PlayerLaps");
		hud.messageText = Child<Text>(go, "Message");
		hud.finalRewardText = Child<Text>(go, "Reward");
		// Controls hangs from the root rather than from the HUD, so hiding it is the HUD's job and
		// is not a side effect of the HUD being inactive.
		hud.hideControls = new[] { Child<RectTransform>(root, "Controls") };
		return hud;
	}
}
