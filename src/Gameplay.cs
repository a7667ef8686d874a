/*
 * Runs the game scene for the five modes its switches handle (Challenge, Thief, Police,
 * Multiplayer, CarTest). It loads the city scene additively, spawns the player's car and starts
 * the chosen mode, destroying the UI and scene objects that mode does not use. Awake fixes the
 * mode and hides panels, and OnEnable subscribes that mode's callbacks. Start spawns the car and
 * runs the mode setup, then waits for the city load before setting the flag that lets Update run
 * the per-mode logic and metric collection. In Thief mode a Free/Chase state machine built on
 * timeout fields decides speeding, escape and capture; splash-screen callbacks then change
 * credits, persist the opponent level and re-level the AI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EVP;
using FluffyUnderware.Curvy;

/// <summary>
/// A MonoBehaviour that owns the player car, the AI opponents and the shared timers. Only the
/// per-mode Start and Update pair for the active mode ever runs, so fields of other modes stay at
/// their defaults.
/// </summary>
public class Gameplay : MonoBehaviour
{
    /// <summary>
    /// Free means the player drives under watch for speeding; Chase means the police pursue.
    /// StartChase sets Chase, and EndChase sets Free again.
    /// </summary>
    public enum ThiefModeState
    {
        Free,
        Chase,
    }

    /// <summary>
    /// Passed to EndChase and SetChaseCredits. Its int value is sent as the analytics event value
    /// in both Thief and Police mode.
    /// </summary>
    public enum ThiefModeResult
    {
        Escape,
        Catched,
    }

    /// <summary>
    /// Selects which marker prefab AddMapMarker instantiates. In Thief mode the player's own car
    /// gets the Thief marker, and in Police mode it gets the Police marker.
    /// </summary>
    public enum MarkerType
    {
        Thief,
        Police,
        Driver,
        Player,
    }

    [Header("General")]
    public AppConst.GameMode gameMode = AppConst.GameMode.Challenge;
    public VehicleCameraController cameraController;
    public RectTransform playerCarMarker;
    public RectTransform driverCarMarker;
    public RectTransform thiefCarMarker;
    public RectTransform policeCarMarker;
    public RectTransform policeSirenButton;
    /// <summary>
    /// SpawnPlayerCar picks one entry at random, so the array must hold at least one element.
    /// </summary>
    public Transform[] spawnPoints;
    public CreditsText creditsText;
    public Text creditsInfoText;
    public RectTransform creditsInfoPanel;
    public Color creditsPositiveColor;
    public Color creditsNegativeColor;
    public AudioSource creditsAudio;
    public Radar radar;
    /// <summary>
    /// SetPlayerCar makes the player car the collector of every group in this array.
    /// </summary>
    public CollectableGroup[] collectableGroups;
    public GameManager gameManager;
    public PhotonManager photonManager;
    public VehicleETCInput input;
    public Map map;
    public RectTransform infoPanel;
    /// <summary>
    /// Police cars are assigned to these splines in turn. Every mode except Thief destroys the
    /// splines and nulls the array.
    /// </summary>
    public CurvySpline[] patrolCircuits;
    public AlphaTransition catchingSplashScreen;
    public AlphaTransition escapingPanel;
    /// <summary>
    /// In Thief mode these are deactivated at start, enabled for the length of a chase and count
    /// toward holding and catching the player. The other modes destroy their components.
    /// </summary>
    public Barricade[] barricades;

    /// <summary>
    /// Holds a prefab at first and is then replaced by the spawned instance in SetPlayerCar.
    /// </summary>
    public Car playerCar { get; private set; }

    [Header("Thief Mode")]
    [Space(5)]
    public int policeCarsNum = 5;
    /// <summary>
    /// Compared directly against playerCar.controller.speed in Free. Going above it while a police
    /// car sees the player starts the infringement countdown.
    /// </summary>
    public float defaultAllowedMaxSpeed = 22.22f;
    /// <summary>
    /// Distance from any police car within which a slow player counts as being caught.
    /// </summary>
    public float catchingRadius = 15f;
    /// <summary>
    /// Seconds that catching conditions must hold without a break before the chase ends as Catched.
    /// </summary>
    public float catchingTime = 3.0f;
    /// <summary>
    /// The player must be slower than this for police proximity or a barricade to count as
    /// catching.
    /// </summary>
    public float catchingSpeedThreshold = 8.33f;
    /// <summary>
    /// After a catch, Free does nothing for this many seconds. After either result, the police
    /// collision handlers are re-added once this delay has passed.
    /// </summary>
    public float restorePoliceTime = 20f;
    /// <summary>
    /// Grace period in seconds between being spotted speeding and the start of the chase.
    /// </summary>
    public float timeToReachAllowedMaxSpeed = 2f;
    /// <summary>
    /// For this many seconds into a chase the escape countdown cannot start.
    /// </summary>
    public float minChaseDuration = 10.0f;
    /// <summary>
    /// Seconds the player must stay unseen and outside barricades to escape.
    /// </summary>
    public float timeToEscape = 10.0f;

    public ThiefModeState thiefModeState { get; private set; }
    public float elapsedTime { get; private set; }
    public float chaseElapsedTime { get; private set; }
    public float totalDistance { get; private set; }
    public float chaseDistance { get; private set; }
    public float fastestEscape { get; private set; }
    public float longerChase { get; private set; }
    public float currentChaseElapsedTime { get; private set; }
    public float currentChaseDistance { get; private set; }
    public int chaseCount { get; private set; }
    public int escapeCount { get; private set; }
    /// <summary>
    /// Derived as chaseCount minus escapeCount, both when loaded and when saved. It is never read
    /// back from prefs.
    /// </summary>
    public int catchesCount { get; private set; }
    public MathHelper.Unit unit { get; private set; }
    public string unitSpeedLabel { get; private set; }
    public string unitLengthLabel { get; private set; }
    public float unitSpeedFactor { get; private set; }
    public float unitLengthFactor { get; private set; }
    /// <summary>
    /// Set on every Free frame; the UI can read it to show the infringement state.
    /// </summary>
    public bool isInInfregement { get; private set; }
    /// <summary>
    /// True only when nothing holds the chase and no catch is pending, which is when the escape
    /// countdown can run.
    /// </summary>
    public bool isEscaping { get; private set; }
    public bool isCatching { get; private set; }
    /// <summary>
    /// Set on a catch and cleared by the first Free frame after restorePoliceTimeout has passed.
    /// </summary>
    public bool restoringAfterChase { get; private set; }

    /// <summary>
    /// A value of 0 means the escape timer is not running. Thief-mode Chase and PoliceModeUpdate
    /// both use this field.
    /// </summary>
    float timeToEscapeTimeout;
    /// <summary>
    /// A value of 0 means no catch countdown is running; otherwise it holds the Time.time deadline.
    /// </summary>
    float catchingTimeout;
    Camera currentCamera;
    /// <summary>
    /// Together with startTime == 0, a zero vector tells CollectMetrics that this is its first
    /// sample.
    /// </summary>
    Vector3 lastPosition;
    Vector3 deltaPosition;
    float startTime;
    float restorePoliceTimeout;
    List<Car> policeCars;
    Car lastClosestPolice;
    /// <summary>
    /// Loop index reused by the loops in Chase.
    /// </summary>
    int _i;

    /// <summary>
    /// float.MaxValue means no infringement countdown is armed. Time.time can never exceed it, so
    /// Free cannot trigger StartChase while it is disarmed.
    /// </summary>
    float timeToReachAllowedMaxSpeedTimeout = float.MaxValue;

    #region CarTest Mode
    [Header("Car Test Mode")]
    [Space(5)]
    public float carTestDuration = 120f;
    public AlphaTransition carTestEndSplashScreen;
    /// <summary>
    /// Time.time deadline set by CarTestModeStart; CarTestModeUpdate compares against it.
    /// </summary>
    float testTimeout;
    #endregion

    #region Police Mode
    [Header("Police Mode")]
    [Space(5)]
    public CurvySpline mainSpline;
    public StaminiaBar thiefStaminiaBar;
    public AlphaTransition thiefCatchedSplashScreen;
    public AlphaTransition thiefEscapedSplashScreen;
    // parameters that changes the level of the police
    GameSettings.GameLevel policeGameLevel;
    /// <summary>
    /// Number of difficulty steps passed to GameSettings.GetLevel for both the police and the
    /// thief.
    /// </summary>
    int levels = 20;
    [NonSerialized]
    float defaultPoliceMaxTireFriction = 2.5f;
    [NonSerialized]
    float defaultPoliceMinTireFriction = 1.0f;
    [NonSerialized]
    float defaultPoliceMaxForceCurveShape = 0.99999f;
    [NonSerialized]
    float defaultPoliceMinForceCurveShape = 0.5f;
    /// <summary>
    /// Level GetLevel starts from for the police when no result has been stored.
    /// </summary>
    [NonSerialized]
    int defaultPoliceStartingLevel = 10;

    #region Thief Mode
    /// <summary>
    /// The single AI thief in Police mode. SetThiefCar destroys it and spawns a new one after each
    /// round.
    /// </summary>
    Car thiefCar;
    /// <summary>
    /// Cached so the line-of-sight raycast in PoliceModeUpdate can tell whether its first hit
    /// belongs to the thief.
    /// </summary>
    Collider[] thiefColliders;
    /// <summary>
    /// Inside this distance the thief never counts as escaping, whether or not it is visible.
    /// </summary>
    public float thiefCatchingRadius = 30f;
    /// <summary>
    /// Seconds the thief must stay out of sight and beyond thiefCatchingRadius before the round
    /// ends as escaped.
    /// </summary>
    public float thiefTimeToEscape = 5f;
    GameSettings.GameLevel thiefGameLevel;
    /// <summary>
    /// Written by whichever GetLevel call ran last, for the police or the thief. It is used for
    /// credit bonuses and the barricade activation ratio.
    /// </summary>
    float opponentLevel;
    [NonSerialized]
    float defaultThiefMaxTireFriction = 2.5f;
    [NonSerialized]
    float defaultThiefMinTireFriction = 1.0f;
    [NonSerialized]
    float defaultThiefMaxForceCurveShape = 0.99999f;
    [NonSerialized]
    float defaultThiefMinForceCurveShape = 0.5f;
    [NonSerialized]
    int defaultThiefStartingLevel = 15;
    float opponentTireFriction;
    float opponentForceCurveShape;
    #endregion

    #endregion

    #region Multiplayer Mode
    [Header("Multiplayer Mode")]
    [Space(5)]
    public ConnectionLoadingPanel connectionLoadingPanel;
    public AlphaTransition onLeftRoomSplashScreen;
    #endregion

    #region Challenge Mode
    [Header("Challenge Mode")]
    [Space(5)]
    public ChallengeManager challengeManager;
    public RaceHUD raceHUD;
    public ChallengeLoadingPanel challengeLoadingPanel;
    #endregion

    /// <summary>
    /// Runs before OnEnable, so the overridden gameMode is already set when OnEnable picks which
    /// callbacks to subscribe. It also loads the saved metrics and the unit settings before the
    /// first Update can use them.
    /// </summary>
    void Awake()
    {
        // None means the scene was opened without a mode choice, so the inspector value is kept.
        if (GameScene.gameMode != AppConst.GameMode.None)
        {
            gameMode = GameScene.gameMode;
        }

        LoadMetrics();
        LoadUnit();

        catchingSplashScreen.Hide(true);
        escapingPanel.Hide(true);
        thiefCatchedSplashScreen.Hide(true);
        thiefEscapedSplashScreen.Hide(true);
        carTestEndSplashScreen.Hide(true);
        onLeftRoomSplashScreen.Hide(true);
        connectionLoadingPanel.Hide();
        challengeLoadingPanel.Close();

        GameObjectHelper.Activate(creditsInfoPanel, false);
        GameObjectHelper.Activate(raceHUD, false);

        if (thiefStaminiaBar != null)
        {
            thiefStaminiaBar.gameObject.SetActive(false);
        }

        radar.Hide();

        // Outside Multiplayer, the PhotonManager component found in the scene is destroyed; its
        // GameObject is left in place.
        if (gameMode != AppConst.GameMode.Multiplayer)
        {
            PhotonManager existingPhotonManager = FindObjectOfType<PhotonManager>();
            Destroy(existingPhotonManager);
        }

        // The challenge manager stays active only in Challenge mode.
        if (gameMode != AppConst.GameMode.Challenge)
        {
            GameObjectHelper.Activate(challengeManager, false);
        }
        else
        {
            GameObjectHelper.Activate(challengeManager, true);
        }

        // The panel stays up until Start hides it after the city scene has loaded.
        LoadingPanel.Show(1f);

        // Subscribed here, before Start issues the additive load, so the load callback cannot be
        // missed.
        SceneManager.sceneLoaded += OnCityAdditiveSceneLoaded;
    }

    /// <summary>
    /// Reacts only to the additive load of the city scene. It unsubscribes itself and sets
    /// citySceneLoaded, which releases Start's wait. In Multiplayer the Photon connection begins
    /// only at this point.
    /// </summary>
    void OnCityAdditiveSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == AppConst.citySceneName && mode == LoadSceneMode.Additive)
        {
            if (gameMode == AppConst.GameMode.Multiplayer)
            {
                connectionLoadingPanel.Show(0f);
                photonManager.Connect();
            }

            SceneManager.sceneLoaded -= OnCityAdditiveSceneLoaded;
            citySceneLoaded = true;
        }
    }

    /// <summary>
    /// Each mode subscribes only its own splash-screen or Photon room callbacks. OnDisable mirrors
    /// this switch.
    /// </summary>
    void OnEnable()
    {
        switch (gameMode)
        {
            case AppConst.GameMode.Thief:
                catchingSplashScreen.onAlphaFinish += CatchingSplashScreen_OnAlphaFinish;
                escapingPanel.onAlphaFinish += EscapingPanel_OnAlphaFinish;
                break;
            case AppConst.GameMode.Police:
                thiefCatchedSplashScreen.onAlphaFinish += CatchingThiefSplashScreen_OnAlphaFinish;
                thiefEscapedSplashScreen.onAlphaFinish += EscapingThiefSplashScreen_OnAlphaFinish;
                break;
            case AppConst.GameMode.Multiplayer:
                photonManager.onLocalJoinedRoom += OnLocalJoinedRoom;
                photonManager.onLocalLeftRoom += OnLocalLeftRoom;
                break;
            case AppConst.GameMode.CarTest:
                carTestEndSplashScreen.onAlphaFinish += CarTestEndSplashScreen_OnAlphaFinish;
                break;
        }
    }

    /// <summary>
    /// Unsubscribes what OnEnable added. In Thief mode it also detaches the collision handler of
    /// every spawned police car.
    /// </summary>
    void OnDisable()
    {
        switch (gameMode)
        {
            case AppConst.GameMode.Thief:
                catchingSplashScreen.onAlphaFinish -= CatchingSplashScreen_OnAlphaFinish;
                escapingPanel.onAlphaFinish -= EscapingPanel_OnAlphaFinish;

                if (policeCars != null)
                {
                    foreach (Car policeCar in policeCars)
                    {
                        policeCar.onCollisionEnter -= PoliceCar_OnCollisionEnter;
                    }
                }
                break;
            case AppConst.GameMode.Police:
                thiefCatchedSplashScreen.onAlphaFinish -= CatchingThiefSplashScreen_OnAlphaFinish;
                thiefEscapedSplashScreen.onAlphaFinish -= EscapingThiefSplashScreen_OnAlphaFinish;
                break;
            case AppConst.GameMode.Multiplayer:
                photonManager.onLocalJoinedRoom -= OnLocalJoinedRoom;
                photonManager.onLocalLeftRoom -= OnLocalLeftRoom;
                break;
            case AppConst.GameMode.CarTest:
                carTestEndSplashScreen.onAlphaFinish -= CarTestEndSplashScreen_OnAlphaFinish;
                break;
        }
    }

    /// <summary>
    /// A coroutine that spawns the player car and runs the mode setup in the same frame as the city
    /// load request. It then keeps the loading panel up until the city has loaded.
    /// </summary>
    IEnumerator Start()
    {
        GAManager.LogScreen("{0}_{1}".ToLower(), "screen_game", gameMode);

        // The additive load finishes later; OnCityAdditiveSceneLoaded then sets citySceneLoaded.
        SceneManager.LoadScene(AppConst.citySceneName, LoadSceneMode.Additive);

        switch (gameMode)
        {
            case AppConst.GameMode.Challenge:
                SetPlayerCar();
                ChallengeModeStart();
                break;
            case AppConst.GameMode.Thief:
                SetPlayerCar();
                ThiefModeStart();
                break;
            case AppConst.GameMode.Police:
                SetPlayerCar();
                PoliceModeStart();
                break;
            // No car is spawned here; OnLocalJoinedRoom spawns it once the room has been joined.
            case AppConst.GameMode.Multiplayer:

                break;
            case AppConst.GameMode.CarTest:
                SetPlayerCar();
                CarTestModeStart();
                break;
        }

        input.SetSteeringMode(PlayerPrefsObject.steeringMode());

        Resources.UnloadUnusedAssets();
        // The loading panel stays up until the city scene has loaded, then for another 0.25 s.
        yield return new WaitUntil(() => citySceneLoaded);

        yield return new WaitForSeconds(0.25f);

        LoadingPanel.Hide();

        // From here on Update runs the mode logic.
        gameSceneStarted = true;
    }

    bool citySceneLoaded;
    bool gameSceneStarted;

    /// <summary>
    /// Does nothing until Start has finished and while there is no player car, for example in
    /// Multiplayer before a room is joined. After that it runs the active mode's update and then
    /// CollectMetrics.
    /// </summary>
    void Update()
    {
        if (!gameSceneStarted)
        {
            return;
        }

        if (playerCar == null)
        {
            return;
        }

        switch (gameMode)
        {
            case AppConst.GameMode.Thief:
                ThiefModeUpdate();
                break;
            case AppConst.GameMode.Police:
                PoliceModeUpdate();
                break;
            case AppConst.GameMode.Multiplayer:
                MultiplayerModeUpdate();
                break;
            case AppConst.GameMode.CarTest:
                CarTestModeUpdate();
                break;
            case AppConst.GameMode.Challenge:
                ChallengeModeUpdate();
                break;
        }

        CollectMetrics();
    }

    /// <summary>
    /// Metrics are saved only when the app is paused, not when it resumes.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SaveMetrics();
        }
    }

    void OnApplicationQuit()
    {
        SaveMetrics();
    }

    #region Challenge Mode
    /// <summary>
    /// Destroys the objects used by the Thief, Police, CarTest and Multiplayer modes, then hands
    /// control to the challenge manager. ChallengeModeUpdate below is empty.
    /// </summary>
    void ChallengeModeStart()
    {
        if (carTestEndSplashScreen != null)
        {
            Destroy(carTestEndSplashScreen.gameObject);
        }

        if (catchingSplashScreen != null)
        {
            Destroy(catchingSplashScreen.gameObject);
        }

        if (escapingPanel != null)
        {
            Destroy(escapingPanel.gameObject);
        }

        if (patrolCircuits != null)
        {
            foreach (CurvySpline patrolCircuit in patrolCircuits)
            {
                Destroy(patrolCircuit.gameObject);
            }

            patrolCircuits = null;
        }

        if (thiefCatchedSplashScreen != null)
        {
            Destroy(thiefCatchedSplashScreen.gameObject);
        }

        if (thiefEscapedSplashScreen != null)
        {
            Destroy(thiefEscapedSplashScreen.gameObject);
        }

        if (thiefStaminiaBar != null)
        {
            Destroy(thiefStaminiaBar.gameObject);
        }

        if (mainSpline != null)
        {
            Destroy(mainSpline.gameObject);
        }

        if (onLeftRoomSplashScreen != null)
        {
            Destroy(onLeftRoomSplashScreen.gameObject);
        }

        if (infoPanel != null)
        {
            Destroy(infoPanel.gameObject);
        }

        DestroyBarricades();

        challengeManager.Init(this);
    }

    void ChallengeModeUpdate()
    {
    }
    #endregion

    #region CarTest Mode
    /// <summary>
    /// Destroys the objects of the other modes and sets the deadline. For example, with
    /// carTestDuration 120 and Time.time 30 the test ends after Time.time 150.
    /// </summary>
    void CarTestModeStart()
    {
        if (catchingSplashScreen != null)
        {
            Destroy(catchingSplashScreen.gameObject);
        }

        if (escapingPanel != null)
        {
            Destroy(escapingPanel.gameObject);
        }

        if (patrolCircuits != null)
        {
            foreach (CurvySpline patrolCircuit in patrolCircuits)
            {
                Destroy(patrolCircuit.gameObject);
            }

            patrolCircuits = null;
        }

        if (thiefCatchedSplashScreen != null)
        {
            Destroy(thiefCatchedSplashScreen.gameObject);
        }

        if (thiefEscapedSplashScreen != null)
        {
            Destroy(thiefEscapedSplashScreen.gameObject);
        }

        if (thiefStaminiaBar != null)
        {
            Destroy(thiefStaminiaBar.gameObject);
        }

        if (mainSpline != null)
        {
            Destroy(mainSpline.gameObject);
        }

        if (onLeftRoomSplashScreen != null)
        {
            Destroy(onLeftRoomSplashScreen.gameObject);
        }

        if (challengeManager != null)
        {
            Destroy(challengeManager.gameObject);
        }

        if (raceHUD != null)
        {
            Destroy(raceHUD.gameObject);
        }

        if (challengeLoadingPanel != null)
        {
            Destroy(challengeLoadingPanel.gameObject);
        }

        if (infoPanel != null)
        {
            Destroy(infoPanel.gameObject);
        }

        DestroyBarricades();

        testTimeout = Time.time + carTestDuration;
    }

    /// <summary>
    /// After the deadline the end splash is shown again on every frame. Its alpha-finish callback
    /// saves the metrics and exits after 2 s.
    /// </summary>
    void CarTestModeUpdate()
    {
        if (Time.time > testTimeout)
        {
            carTestEndSplashScreen.Show();
        }
    }
    #endregion

    #region Thief Mode
    /// <summary>
    /// Keeps the catching and escaping panels, the patrol circuits and the barricades. The
    /// barricades are deactivated until a chase begins, and the police cars are spawned last.
    /// </summary>
    void ThiefModeStart()
    {
        if (thiefCatchedSplashScreen != null)
        {
            Destroy(thiefCatchedSplashScreen.gameObject);
        }

        if (thiefEscapedSplashScreen != null)
        {
            Destroy(thiefEscapedSplashScreen.gameObject);
        }

        if (carTestEndSplashScreen != null)
        {
            Destroy(carTestEndSplashScreen.gameObject);
        }

        if (thiefStaminiaBar != null)
        {
            Destroy(thiefStaminiaBar.gameObject);
        }

        if (mainSpline != null)
        {
            Destroy(mainSpline.gameObject);
        }

        if (onLeftRoomSplashScreen != null)
        {
            Destroy(onLeftRoomSplashScreen.gameObject);
        }

        if (challengeManager != null)
        {
            Destroy(challengeManager.gameObject);
        }

        if (raceHUD != null)
        {
            Destroy(raceHUD.gameObject);
        }

        if (challengeLoadingPanel != null)
        {
            Destroy(challengeLoadingPanel.gameObject);
        }

        // The barricades stay off until StartChase enables them.
        ActivateBarricades(false);

        SetPoliceCars();
    }

    /// <summary>
    /// Runs Free or Chase depending on thiefModeState.
    /// </summary>
    void ThiefModeUpdate()
    {
        if (thiefModeState == ThiefModeState.Free)
        {
            Free();
        }
        else if (thiefModeState == ThiefModeState.Chase)
        {
            Chase();
        }
    }
    #endregion

    #region Police Mode
    /// <summary>
    /// Keeps mainSpline, the thief splash screens and the stamina bar, then spawns the thief. The
    /// radar and the stamina bar stay hidden until the thief is first hit.
    /// </summary>
    void PoliceModeStart()
    {
        if (catchingSplashScreen != null)
        {
            Destroy(catchingSplashScreen.gameObject);
        }

        if (carTestEndSplashScreen != null)
        {
            Destroy(carTestEndSplashScreen.gameObject);
        }

        if (escapingPanel != null)
        {
            Destroy(escapingPanel.gameObject);
        }

        if (patrolCircuits != null)
        {
            foreach (CurvySpline patrolCircuit in patrolCircuits)
            {
                Destroy(patrolCircuit.gameObject);
            }

            patrolCircuits = null;
        }

        if (onLeftRoomSplashScreen != null)
        {
            Destroy(onLeftRoomSplashScreen.gameObject);
        }

        if (challengeManager != null)
        {
            Destroy(challengeManager.gameObject);
        }

        if (raceHUD != null)
        {
            Destroy(raceHUD.gameObject);
        }

        if (challengeLoadingPanel != null)
        {
            Destroy(challengeLoadingPanel.gameObject);
        }

        if (infoPanel != null)
        {
            Destroy(infoPanel.gameObject);
        }

        DestroyBarricades();

        SetThiefCar();

        radar.Hide();
        thiefStaminiaBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks for escape only while the thief is in the Escaping state. The thief escapes when it
    /// is beyond thiefCatchingRadius and the raycast does not hit one of its colliders first. The
    /// countdown resets on any frame in which the thief is close or visible.
    /// </summary>
    void PoliceModeUpdate()
    {
        if (thiefCar.thiefAI.thiefState == VehicleThiefAI.State.Escaping)
        {
            bool escaping = false;

            if (!MathHelper.IsInRadius(thiefCar.transform.position, playerCar.transform.position, thiefCatchingRadius))
            {
                Ray ray = new Ray();
                // The ray starts 2.5 units above the player car and aims at the thief's
                // mid-height, so low obstacles do not block it.
                ray.origin = playerCar.transform.position + Vector3.up * 2.5f;
                Vector3 target = thiefCar.transform.position + Vector3.up * thiefCar.thiefAI.height * 0.5f;
                Vector3 deltaPosition = target - ray.origin;
                ray.direction = deltaPosition.normalized;

                bool thiefCarSeen = false;

                RaycastHit hit;
                // Only the Vehicle and Building layers are tested. If the ray hits nothing at all,
                // or another vehicle or building first, thiefCarSeen stays false and the thief
                // counts as escaping.
                if (Physics.Raycast(ray, out hit, deltaPosition.magnitude, LayerMask.GetMask("Vehicle", "Building")))
                {
                    foreach (Collider thiefCollider in thiefColliders)
                    {
                        if (thiefCollider == hit.collider)
                        {
                            thiefCarSeen = true;
                            break;
                        }
                    }
                }

                escaping = !thiefCarSeen;
            }
            else
            {
                escaping = false;
            }

            if (escaping)
            {
                // The first escaping frame only arms the deadline; later frames compare against
                // it. For example, with thiefTimeToEscape 5, arming at Time.time 100 ends the
                // round after 105.
                if (timeToEscapeTimeout == 0)
                {
                    timeToEscapeTimeout = Time.time + thiefTimeToEscape;
                }
                else if (Time.time > timeToEscapeTimeout)
                {
                    EndThiefChase();
                }
            }
            else
            {
                timeToEscapeTimeout = 0;
            }
        }
    }
    #endregion

    #region Multiplayer Mode
    /// <summary>
    /// Runs only after a room has been joined. It destroys the other modes' objects and sets up the
    /// network test AI to follow mainSpline, starting it disabled. mainSpline is destroyed only
    /// when the car has no such AI.
    /// </summary>
    void MultiplayerModeStart()
    {
        if (catchingSplashScreen != null)
        {
            Destroy(catchingSplashScreen.gameObject);
        }

        if (carTestEndSplashScreen != null)
        {
            Destroy(carTestEndSplashScreen.gameObject);
        }

        if (escapingPanel != null)
        {
            Destroy(escapingPanel.gameObject);
        }

        if (patrolCircuits != null)
        {
            foreach (CurvySpline patrolCircuit in patrolCircuits)
            {
                Destroy(patrolCircuit.gameObject);
            }

            patrolCircuits = null;
        }

        if (thiefCatchedSplashScreen != null)
        {
            Destroy(thiefCatchedSplashScreen.gameObject);
        }

        if (thiefEscapedSplashScreen != null)
        {
            Destroy(thiefEscapedSplashScreen.gameObject);
        }

        if (thiefStaminiaBar != null)
        {
            Destroy(thiefStaminiaBar.gameObject);
        }

        if (challengeManager != null)
        {
            Destroy(challengeManager.gameObject);
        }

        if (raceHUD != null)
        {
            Destroy(raceHUD.gameObject);
        }

        if (challengeLoadingPanel != null)
        {
            Destroy(challengeLoadingPanel.gameObject);
        }

        if (infoPanel != null)
        {
            Destroy(infoPanel.gameObject);
        }
        
        DestroyBarricades();

        if (playerCar.ntTestAI != null)
        {
            playerCar.ntTestAI.enabled = false;
            playerCar.ntTestAI.target = playerCar.transform;
            playerCar.ntTestAI.spline = mainSpline;
            playerCar.ntTestAI.ntTestState = VehicleNetworkTestAI.State.FollowSpline;
        }
        else if (mainSpline != null)
        {
            Destroy(mainSpline.gameObject);
        }

        radar.Show();
    }

    void MultiplayerModeUpdate()
    {
    }
    #endregion

    /// <summary>
    /// If no car has been chosen, picks the prefab by mode and returns to the menu when none
    /// exists. It then spawns the car, or networks it in Multiplayer, and wires input, the camera,
    /// the map marker and the collectables to it.
    /// </summary>
    void SetPlayerCar()
    {
        if (playerCar == null)
        {
            if (gameMode == AppConst.GameMode.Thief)
            {
                // In Thief mode the player drives a civil car, and in Police mode a police car.
                // Each choice is stored as the selected car.
                playerCar = GameSettings.GetSelectedCivilCarPrefab();

                if (playerCar != null)
                {
                    PlayerPrefsObject.selectedCar(playerCar.name);
                }
            }
            else if (gameMode == AppConst.GameMode.Police)
            {
                playerCar = GameSettings.GetSelectedPoliceCarPrefab();

                if (playerCar != null)
                {
                    PlayerPrefsObject.selectedCar(playerCar.name);
                }
            }
            else if (gameMode == AppConst.GameMode.CarTest)
            {
                // CarTest uses the car passed in GameScene.testCarSetting when one is given, and
                // otherwise the selected car.
                if (GameScene.testCarSetting != null)
                {
                    playerCar = GameSettings.GetCarPrefab(GameScene.testCarSetting.name);
                }
                else
                {
                    playerCar = GameSettings.GetSelectedCarPrefab();
                }
            }
            else
            {
                playerCar = GameSettings.GetSelectedCarPrefab();
            }
        }

        if (playerCar == null)
        {
            MenuScene.LoadScene(false, true);
            return;
        }

        Vector3 position;
        Quaternion rotation;

        // Chooses the spawn point and records it in playerCarSpawnTransform, which SetPoliceCars
        // later reads.
        SpawnPlayerCar(out position, out rotation);

        // Only a prefab is instantiated; a car that already exists in the scene keeps its instance
        // and is only rewired.
        if (GameObjectHelper.IsPrefab(playerCar))
        {
            if (gameMode == AppConst.GameMode.Multiplayer)
            {
                playerCar = Car.InstantiateNetworkCar(playerCar, Car.Mode.Player, position, rotation);
            }
            else
            {
                playerCar = Car.InstantiateCar(playerCar, Car.Mode.Player, position, rotation, null);

                // destroy components that should be used by multiplayer only
                VehicleNetworkTestAI vehicleNetworkTestAI = playerCar.GetComponent<VehicleNetworkTestAI>();
                if (vehicleNetworkTestAI != null)
                {
                    Destroy(vehicleNetworkTestAI);
                }

                if (playerCar.carPhotonViewManager != null)
                {
                    Destroy(playerCar.carPhotonViewManager);
                }

                if (playerCar.photonView)
                {
                    Destroy(playerCar.photonView);
                }
            }

            // Prefixes the instance name, for example "PlayerCar_" followed by the instantiated
            // car's name.
            playerCar.name = string.Format("PlayerCar_{0}", playerCar.name);
        }

        if (playerCar == null)
        {
            throw new Exception("currentCar == null");
        }

        // The siren button is shown only when the player's car is a police car.
        if (policeSirenButton != null)
        {
            policeSirenButton.gameObject.SetActive(playerCar.isPoliceCar);
        }

        if (gameMode == AppConst.GameMode.Thief)
        {
            AddMapMarker(playerCar, MarkerType.Thief);
        }
        else if (gameMode == AppConst.GameMode.Police)
        {
            AddMapMarker(playerCar, MarkerType.Police);
        }
        else
        {
            AddMapMarker(playerCar, MarkerType.Player);
        }

        // Routes input to the car's controller and forwards camera-change and rear-view events to
        // the car.
        input.SetTarget(playerCar.controller);
        input.onCameraChanged.AddListener(playerCar.OnCameraChanged);
        input.onRearViewPress.AddListener(playerCar.RearViewCamera);
        input.onRearViewUp.AddListener(playerCar.RestoreCurrentCamera);
        playerCar.input = input;

        // Brings the car's camera state in line with the controller's current mode.
        playerCar.OnCameraChanged(cameraController.mode);

        cameraController.target = playerCar.transform;
        cameraController.ResetCamera();

        foreach (CollectableGroup collectableGroup in collectableGroups)
        {
            collectableGroup.collector = playerCar.transform;
        }
    }

    /// <summary>
    /// Reads the stored police level, or a new GameLevel when none is saved, and lets GetLevel
    /// derive the opponent values. It then spawns policeCarsNum patrol cars chosen at random from
    /// the police cars of the allowed classes and applies the difficulty to them. With 5 cars and 3
    /// circuits the cars go to circuits 0, 1, 2, 0 and 1.
    /// </summary>
    void SetPoliceCars()
    {
        policeGameLevel = PlayerPrefsHelper.GetObject("policeGameLevel", new GameSettings.GameLevel());

        GameSettings.GetLevel(
            policeGameLevel,
            levels,
            defaultPoliceStartingLevel,
            defaultPoliceMinTireFriction,
            defaultPoliceMaxTireFriction,
            defaultPoliceMinForceCurveShape,
            defaultPoliceMaxForceCurveShape,
            out opponentLevel,
            out opponentTireFriction,
            out opponentForceCurveShape);

        Car.CarClass[] allowedCarClasses = GameSettings.GetAllowedCarClasses(playerCar.carClass, opponentLevel);

        policeCars = new List<Car>();

        // This filter must leave at least one setting, or the random index below has nothing to
        // pick.
        GameSettings.CarGameSetting[] policeCarGameSettings = GameSettings.GetCarSettings().Where(cs => cs.isPoliceCar && allowedCarClasses.Contains(cs.carClass)).ToArray();

        GameSettings.CarGameSetting carGameSetting = null;
        Car policeCar = null;

        CurvySpline patrolCircuit;
        CurvySplineSegment startingPoint;

        int spawnPointIndex = 0;
        for (int i = 0; i < policeCarsNum; i++)
        {
            patrolCircuit = patrolCircuits[spawnPointIndex];

            // make certain that police car starts in a position different from from the player
            int tries = 0;
            // A control point that is the same Transform as the player's spawn point is drawn
            // again, up to 20 tries, after which the last draw is used anyway.
            do
            {
                startingPoint = CurvySplineHelper.RandomControlPoint(patrolCircuit);
                tries++;
            } while (playerCarSpawnTransform == startingPoint.transform && tries < 20);

            MathHelper.SeedRandom();
            carGameSetting = policeCarGameSettings[UnityEngine.Random.Range(0, policeCarGameSettings.Length)];
            // Spawns at the control point with its height zeroed and raised by 0.4, using the
            // point's rotation.
            policeCar = Car.InstantiateCar(GameSettings.GetCarPrefab(carGameSetting.name),
                Car.Mode.Police, MathHelper.YZero(startingPoint.transform.position) + Vector3.up * 0.4f, startingPoint.transform.rotation, null);
            policeCar.name = string.Format(
                "AI_{0}_#{1:D2}", policeCar.name, i);
            policeCar.policeAI.patrolCircuit = patrolCircuit;
            policeCar.policeAI.target = playerCar.transform;
            policeCar.policeAI.policeState = VehiclePoliceAI.State.Patrol;
            policeCar.policeAI.StartAI();
            // Lets contact with the player start a chase while in Free. StartChase removes this
            // handler, and EndChase adds it again later.
            policeCar.onCollisionEnter += PoliceCar_OnCollisionEnter;

            AddMapMarker(policeCar, MarkerType.Police);

            policeCars.Add(policeCar);

            spawnPointIndex++;
            if (spawnPointIndex >= patrolCircuits.Length)
            {
                spawnPointIndex = 0;
            }
        }

        // Applies the difficulty from GetLevel to the new cars and the barricades.
        SetPoliceCarsLevel(opponentTireFriction, opponentForceCurveShape);
        SetActivationRatioBarricade(opponentLevel);
    }

    /// <summary>
    /// Replaces any existing thief. It reads the stored thief level, picks a random civil car of
    /// the allowed classes and starts it at a random point on mainSpline in the FindPolice state.
    /// Called at Police-mode start and again after each round.
    /// </summary>
    void SetThiefCar()
    {
        if (thiefCar != null)
        {
            Destroy(thiefCar.gameObject);
        }

        thiefGameLevel = PlayerPrefsHelper.GetObject("thiefGameLevel", new GameSettings.GameLevel());

        GameSettings.GetLevel(
            thiefGameLevel,
            levels,
            defaultThiefStartingLevel,
            defaultThiefMinTireFriction,
            defaultThiefMaxTireFriction,
            defaultThiefMinForceCurveShape,
            defaultThiefMaxForceCurveShape,
            out opponentLevel,
            out opponentTireFriction,
            out opponentForceCurveShape);

        Car.CarClass[] allowedCarClasses = GameSettings.GetAllowedCarClasses(playerCar.carClass, opponentLevel);

        GameSettings.CarGameSetting[] civilCarGameSettings = GameSettings.GetCarSettings().Where(cs =>
            !cs.isPoliceCar && allowedCarClasses.Contains(cs.carClass)).ToArray();

        MathHelper.SeedRandom();
        GameSettings.CarGameSetting carGameSetting = civilCarGameSettings[UnityEngine.Random.Range(0,
            civilCarGameSettings.Length)];

        CurvySplineSegment startingPoint = CurvySplineHelper.RandomControlPoint(mainSpline);
        VehicleThiefAI.State startState = VehicleThiefAI.State.FindPolice;
        thiefCar = Car.InstantiateCar(GameSettings.GetCarPrefab(carGameSetting.name),
            Car.Mode.Thief, MathHelper.YZero(startingPoint.transform.position) + Vector3.up * 0.4f, startingPoint.transform.rotation, null);
        thiefCar.name = string.Format(
            "AI_{0}", thiefCar.name);
        thiefCar.thiefAI.target = playerCar.transform;
        thiefCar.thiefAI.spline = mainSpline;
        thiefCar.thiefAI.SetThiefState(startState);
        thiefCar.thiefAI.StartAI();

        AddMapMarker(thiefCar, MarkerType.Thief);

        // The collision handler is how hits on the thief start and end a round.
        thiefCar.thiefAI.onCollision += ThiefCar_OnCollision;
        radar.AddMarker(thiefCar.transform);

        thiefColliders = thiefCar.GetComponentsInChildren<Collider>();

        // Handling values are assigned after StartAI, from the GetLevel call above.
        thiefCar.thiefAI.antiRoll = 0.3f;
        thiefCar.thiefAI.tireFriction = opponentTireFriction;
        thiefCar.thiefAI.forceCurveShape = opponentForceCurveShape;
    }

    Transform playerCarSpawnTransform;

    /// <summary>
    /// Keeps the spawn point's x and z, fixes y at 0.4 and keeps only the yaw. For example, Euler
    /// angles (5, 90, 3) become (0, 90, 0).
    /// </summary>
    void SpawnPlayerCar(out Vector3 position, out Quaternion rotation)
    {
        MathHelper.SeedRandom();
        playerCarSpawnTransform = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];

        position = Vector3.zero;
        position.x = playerCarSpawnTransform.position.x;
        position.y = 0.4f;
        position.z = playerCarSpawnTransform.position.z;

        Vector3 euler = playerCarSpawnTransform.rotation.eulerAngles;
        euler.x = 0f;
        euler.z = 0f;

        rotation = Quaternion.Euler(euler);
    }

    /// <summary>
    /// Does nothing during the post-catch restore period. The player infringes when speeding while
    /// any police car sees them, or while speeding with the countdown already armed. Once a police
    /// car has seen them, losing sight no longer stops the countdown; only slowing down does.
    /// </summary>
    void Free()
    {
        if (Time.time < restorePoliceTimeout)
        {
            return;
        }

        if (restoringAfterChase)
        {
            restoringAfterChase = false;
        }

        bool infringing = false;

        if (playerCar.controller.speed > defaultAllowedMaxSpeed)
        {
            if (timeToReachAllowedMaxSpeedTimeout == float.MaxValue)
            {
                foreach (Car policeCar in policeCars)
                {
                    if (policeCar.policeAI.CanSeeTarget())
                    {
                        if (timeToReachAllowedMaxSpeedTimeout == float.MaxValue)
                        {
                            // With timeToReachAllowedMaxSpeed 2, being seen at Time.time 50 sets
                            // the deadline to 52. Still speeding after 52 starts the chase.
                            timeToReachAllowedMaxSpeedTimeout = Time.time + timeToReachAllowedMaxSpeed;
                        }

                        infringing = true;
                        break;
                    }
                }
            }
            else
            {
                infringing = true;
            }
        }

        // Any frame within the limit disarms the countdown, so it restarts in full the next time.
        if (!infringing)
        {
            timeToReachAllowedMaxSpeedTimeout = float.MaxValue;
        }

        isInInfregement = infringing;

        if (Time.time > timeToReachAllowedMaxSpeedTimeout)
        {
            StartChase();
        }
    }

    /// <summary>
    /// The local escaping flag is true while something still holds the chase, and the escape
    /// countdown runs only when it is false. A catch is checked in the same frame, and the results
    /// are published to isCatching and isEscaping.
    /// </summary>
    void Chase()
    {
        FindClosestSirenAndMuteOthers();

        bool escaping = false;

        // checks if on escaping mode
        if (currentChaseElapsedTime < minChaseDuration)
        {
            escaping = true;
        }
        else
        {
            for (_i = 0; _i < policeCars.Count; _i++)
            {
                if (policeCars[_i].policeAI.CanSeeTarget())
                {
                    escaping = true;
                    break;
                }
            }

            if (!escaping)
            {
                for (_i = 0; _i < barricades.Length; _i++)
                {
                    if (barricades[_i].isActiveAndEnabled && barricades[_i].Contains(playerCar.transform.position))
                    {
                        escaping = true;
                        break;
                    }
                }
            }

            if (!escaping)
            {
                // Arming and checking happen in the same frame. For example, with timeToEscape 10,
                // arming at 200 means the escape happens after 210 unless the player is seen or
                // enters a barricade first.
                if (timeToEscapeTimeout == 0)
                {
                    timeToEscapeTimeout = Time.time + timeToEscape;
                }

                if (Time.time > timeToEscapeTimeout)
                {
                    // A pending catch countdown is dropped before the chase ends as an escape.
                    // Credits follow later, in EscapingPanel_OnAlphaFinish.
                    catchingTimeout = 0;
                    EndChase(ThiefModeResult.Escape);
                    escapingPanel.Show();
                }
            }
            else
            {
                timeToEscapeTimeout = 0;
            }
        }

        // checks if on catching mode
        isCatching = false;

        // A catch counts only while the player is below catchingSpeedThreshold and is either
        // within catchingRadius of a police car or inside an active barricade.
        if (playerCar.controller.speed < catchingSpeedThreshold)
        {
            for (_i = 0; _i < policeCars.Count; _i++)
            {
                if (MathHelper.IsInRadius(policeCars[_i].transform.position, playerCar.transform.position, catchingRadius))
                {
                    isCatching = true;
                    break;
                }
            }

            if (!isCatching)
            {
                for (_i = 0; _i < barricades.Length; _i++)
                {
                    if (barricades[_i].isActiveAndEnabled && barricades[_i].Contains(playerCar.transform.position))
                    {
                        isCatching = true;
                        break;
                    }
                }
            }
        }

        if (isCatching)
        {
            // With catchingTime 3, catching conditions first met at 40 end the chase as Catched
            // after 43. Any break resets the countdown.
            if (catchingTimeout == 0)
            {
                catchingTimeout = Time.time + catchingTime;
            }

            if (Time.time > catchingTimeout)
            {
                isCatching = false;
                catchingTimeout = 0;
                EndChase(ThiefModeResult.Catched);
                catchingSplashScreen.Show();
            }
        }
        else
        {
            isCatching = false;
            catchingTimeout = 0;
        }

        isEscaping = !escaping && !isCatching;
    }

    /// <summary>
    /// Entered from Free after the countdown, or from a police collision. Police collision handlers
    /// are removed so that further contact cannot restart the chase. The per-chase counters reset,
    /// and the barricades come on.
    /// </summary>
    void StartChase()
    {
        thiefModeState = ThiefModeState.Chase;

        // disables in fraction
        timeToReachAllowedMaxSpeedTimeout = float.MaxValue;

        // restart timer to event "eacaped"
        timeToEscapeTimeout = 0;

        foreach (Car policeCar in policeCars)
        {
            policeCar.onCollisionEnter -= PoliceCar_OnCollisionEnter;
            policeCar.policeAI.StartChase();
            policeCar.PlayPoliceSiren();
            policeCar.TurnOnPoliceLights();
        }

        currentChaseElapsedTime = 0;
        currentChaseDistance = 0f;

        ActivateBarricades(true);
    }

    /// <summary>
    /// Returns every police car to patrol, resets its health and repairs it, and silences it. It
    /// records the longest chase and the fastest escape and updates the counters before saving.
    /// After a catch, restorePoliceTimeout suspends Free. For either result the collision handlers
    /// come back after restorePoliceTime.
    /// </summary>
    void EndChase(ThiefModeResult result)
    {
        thiefModeState = ThiefModeState.Free;

        timeToReachAllowedMaxSpeedTimeout = float.MaxValue;
        timeToEscapeTimeout = 0;

        foreach (Car policeCar in policeCars)
        {
            policeCar.policeAI.EndChase();
            policeCar.health.Reset();
            policeCar.StopPoliceSiren();
            policeCar.StopEffects();
            policeCar.TurnOffPoliceLights();
            policeCar.Repair();
        }

        if (currentChaseElapsedTime > PlayerPrefsObject.longerChaseTime())
        {
            // The setter stores the new record and its returned value is kept in the property.
            longerChase = PlayerPrefsObject.longerChaseTime(currentChaseElapsedTime);
        }

        if (result == ThiefModeResult.Escape)
        {
            escapeCount++;

            // Only an escape can set a new fastest-escape record.
            if (currentChaseElapsedTime < PlayerPrefsObject.fastestEscape())
            {
                fastestEscape = PlayerPrefsObject.fastestEscape(currentChaseElapsedTime);
            }
        }
        else
        {
            catchesCount++;
            restorePoliceTimeout = Time.time + restorePoliceTime;
            restoringAfterChase = true;
        }

        chaseCount++;
        SaveMetrics();

        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            foreach (Car policeCar in policeCars)
            {
                policeCar.onCollisionEnter += PoliceCar_OnCollisionEnter;
            }
        }, restorePoliceTime);
    }

    /// <summary>
    /// Records the finished round as a new police level entry, with won true only on an escape, and
    /// changes the credits. The police difficulty is then recomputed from that entry. Bonus =
    /// round(base × opponentLevel) × |carClass − 3|. For example, base 100, level 0.5 and class
    /// value 1 give a bonus of 50 × 2 = 100 and 200 credits. Class value 3 gives no bonus.
    /// </summary>
    void SetChaseCredits(ThiefModeResult result)
    {
        // The level is stored as text with two decimals, for example 0.5 becomes "0.50".
        policeGameLevel = new GameSettings.GameLevel { level = string.Format("{0:0.00}", opponentLevel), won = false };

        int credits;
        int bonus;
        if (result == ThiefModeResult.Escape)
        {
            bonus = Mathf.RoundToInt(GameSettings.creditsByEscaping * opponentLevel) * Mathf.Abs((int)playerCar.carClass - 3);
            credits = (GameSettings.creditsByEscaping + bonus);
            SetCredits(credits, string.Format("{0} (+{1})", credits, bonus), creditsPositiveColor);
            policeGameLevel.won = true;
        }
        else
        {
            bonus = Mathf.RoundToInt(GameSettings.creditsByLose * opponentLevel) * Mathf.Abs((int)playerCar.carClass - 3);
            credits = (GameSettings.creditsByLose + bonus);
            // On a catch the same amount is subtracted, passed as a negative value.
            SetCredits(-credits, string.Format("{0} (-{1})", credits, bonus), creditsNegativeColor);
        }

        PlayerPrefsHelper.SetObject("policeGameLevel", policeGameLevel);

        GAManager.LogEvent("thief_mode", "thief_chase_end", "thief_chase_result", (int)result);

        // Reading back the entry just saved yields the new opponent level, which is then applied
        // to the police cars and the barricades.
        GameSettings.GetLevel(
            policeGameLevel,
            levels,
            defaultPoliceStartingLevel,
            defaultPoliceMinTireFriction,
            defaultPoliceMaxTireFriction,
            defaultPoliceMinForceCurveShape,
            defaultPoliceMaxForceCurveShape,
            out opponentLevel,
            out opponentTireFriction,
            out opponentForceCurveShape);

        SetPoliceCarsLevel(opponentTireFriction, opponentForceCurveShape);
        SetActivationRatioBarricade(opponentLevel);
    }

    /// <summary>
    /// Adds earnedCredits, which may be negative, to the stored balance, refreshes the display and
    /// shows the info panel. Each call schedules its own 5-second hide of that panel.
    /// </summary>
    void SetCredits(int earnedCredits, string infoText, Color infoColor)
    {
        int credits = PlayerPrefsObject.credits() + earnedCredits;
        PlayerPrefsObject.credits(credits);

        creditsText.UpdateCredits();

        creditsInfoText.text = infoText;
        creditsInfoText.color = infoColor;

        // A sound that is already playing is not restarted.
        if (!creditsAudio.isPlaying)
        {
            creditsAudio.Play();
        }

        GameObjectHelper.Activate(creditsInfoPanel, true);

        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            GameObjectHelper.Activate(creditsInfoPanel, false);
        }, 5);
    }

    /// <summary>
    /// The first call only anchors lastPosition and startTime. Later calls add the horizontal
    /// distance moved since the previous frame to the totals, and to the chase totals during a
    /// Thief chase. A credit reward is paid each time totalDistance passes the next multiple of 10
    /// × km2m.
    /// </summary>
    void CollectMetrics()
    {
        if (MathHelper.IsZero(lastPosition) && startTime == 0)
        {
            startTime = Time.time;
            lastPosition = playerCar.transform.position;
        }
        else
        {
            deltaPosition = playerCar.transform.position - lastPosition;
            // Height changes are ignored, so only ground distance counts.
            deltaPosition.y = 0;
            float distance = deltaPosition.magnitude;

            elapsedTime += Time.deltaTime;
            totalDistance += distance;
            lastPosition = playerCar.transform.position;

            if (gameMode == AppConst.GameMode.Thief && thiefModeState == ThiefModeState.Chase)
            {
                chaseElapsedTime += Time.deltaTime;
                chaseDistance += distance;


                currentChaseDistance += distance;
                currentChaseElapsedTime += Time.deltaTime;
            }

            if (next10000m == 0)
            {
                float dist = 10f * MathHelper.km2m;
                float numDist = Mathf.Ceil(totalDistance / dist);
                next10000m = numDist * dist;
            }
            else if (totalDistance > next10000m)
            {
                int creditsBy10Km = GameSettings.creditsByEach10Km;
                SetCredits(creditsBy10Km, string.Format("10km, {0}", creditsBy10Km), creditsPositiveColor);

                float dist = 10f * MathHelper.km2m;
                float numDist = Mathf.Ceil(totalDistance / dist);
                next10000m = numDist * dist;
            }
        }
    }

    /// <summary>
    /// A value of 0 means the next reward distance has not been computed yet.
    /// </summary>
    float next10000m;

    /// <summary>
    /// Restores the cumulative driving and chase statistics saved by SaveMetrics and EndChase.
    /// </summary>
    void LoadMetrics()
    {
        totalDistance = PlayerPrefsObject.totalDistance();
        elapsedTime = PlayerPrefsObject.elapsedTime();
        chaseElapsedTime = PlayerPrefsObject.chaseElapsedTime();
        chaseDistance = PlayerPrefsObject.distanceInChase();
        chaseCount = PlayerPrefsObject.chaseCount();
        escapeCount = PlayerPrefsObject.numberOfEscapes();
        catchesCount = chaseCount - escapeCount;
        fastestEscape = PlayerPrefsObject.fastestEscape();
        longerChase = PlayerPrefsObject.longerChaseTime();
    }

    void LoadUnit()
    {
        // A stored 0 maps to enum value 0; any other stored value maps to 1.
        unit = (MathHelper.Unit)(PlayerPrefsObject.unit() == 0 ? 0 : 1);

        unitSpeedLabel = unit == MathHelper.Unit.Kmh ? MathHelper.abbreviation_Kmh : MathHelper.abbreviation_MPH;
        unitLengthLabel = unit == MathHelper.Unit.Kmh ? MathHelper.abbreviation_Km : MathHelper.abbreviation_mi;

        // The factors are 1 for km/h and the MathHelper conversion constants otherwise.
        unitSpeedFactor = unit == MathHelper.Unit.Kmh ? 1f : MathHelper.kmh2mph;
        unitLengthFactor = unit == MathHelper.Unit.Kmh ? 1f : MathHelper.km2mi;
    }


    /// <summary>
    /// Each setter writes the value and returns it, and the result is assigned back. Records for
    /// the fastest escape and the longest chase are saved in EndChase instead.
    /// </summary>
    public void SaveMetrics()
    {
        totalDistance = PlayerPrefsObject.totalDistance(totalDistance);
        elapsedTime = PlayerPrefsObject.elapsedTime(elapsedTime);
        chaseElapsedTime = PlayerPrefsObject.chaseElapsedTime(chaseElapsedTime);
        chaseDistance = PlayerPrefsObject.distanceInChase(chaseDistance);
        chaseCount = PlayerPrefsObject.chaseCount(chaseCount);
        escapeCount = PlayerPrefsObject.numberOfEscapes(escapeCount);
        catchesCount = chaseCount - escapeCount;
    }

    /// <summary>
    /// Finds the siren-equipped police car closest to its own AI target by squared distance. Sirens
    /// are switched only when that car changes, so play and stop are not called every frame. Cars
    /// without a siren or a target are skipped.
    /// </summary>
    void FindClosestSirenAndMuteOthers()
    {
        if (policeCars == null)
        {
            return;
        }

        Car closestPolice = null;
        float minDist = float.MaxValue;
        foreach (Car policeCar in policeCars)
        {
            if (policeCar.policeSiren == null)
            {
                continue;
            }

            if (policeCar.policeAI.target == null)
            {
                continue;
            }

            Vector3 distanceToTarget = policeCar.policeAI.target.transform.position - policeCar.transform.position;
            if (distanceToTarget.sqrMagnitude < minDist)
            {
                minDist = distanceToTarget.sqrMagnitude;
                closestPolice = policeCar;
            }
        }


        if (closestPolice != null && lastClosestPolice != closestPolice)
        {
            lastClosestPolice = closestPolice;

            foreach (Car policeCar in policeCars)
            {
                if (policeCar.policeSiren != null)
                {
                    if (closestPolice != policeCar)
                    {
                        policeCar.StopPoliceSiren();
                    }
                    else
                    {
                        policeCar.PlayPoliceSiren();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Seconds left, clamped to the range from 0 to timeToReachAllowedMaxSpeed. A disarmed
    /// countdown (float.MaxValue) reads as the full duration. With a deadline of 52 at 51.5, it
    /// returns 0.5, which normalizes to 0.25 for a 2-second duration.
    /// </summary>
    public float RemainingToReachAllowedMaxSpeed()
    {
        return Mathf.Clamp(timeToReachAllowedMaxSpeedTimeout - Time.time, 0f, timeToReachAllowedMaxSpeed);
    }

    public float remainingToReachAllowedMaxSpeedNormalized { get { return RemainingToReachAllowedMaxSpeed() / timeToReachAllowedMaxSpeed; } }

    /// <summary>
    /// An unarmed timer (0) gives a negative difference, which is clamped to 0.
    /// </summary>
    public float RemainingToEscape()
    {
        return Mathf.Clamp(timeToEscapeTimeout - Time.time, 0f, timeToEscape);
    }

    public float remainingToEscapeNormalized { get { return RemainingToEscape() / timeToEscape; } }

    /// <summary>
    /// Reads 0 when no catch is pending, because catchingTimeout is then 0.
    /// </summary>
    public float RemainingToCatch()
    {
        return Mathf.Clamp(catchingTimeout - Time.time, 0f, catchingTime);
    }

    public float RemainingToCatchNormalized()
    {
        return RemainingToCatch() / catchingTime;
    }

    public void TogglePoliceSiren()
    {
        playerCar.TogglePoliceSiren();
    }

    /// <summary>
    /// Casts the UI's int to the steering enum, applies it and persists it.
    /// </summary>
    public void SetSteeringMode(int steeringMode)
    {
        input.SetSteeringMode((VehicleETCInput.SteeringMode)steeringMode);

        PlayerPrefsObject.steeringMode((VehicleETCInput.SteeringMode)steeringMode);
    }

    /// <summary>
    /// Only the toggle being switched on writes the stored unit. It stores 0 for km/h (1 for MPH in
    /// the method below) and then refreshes the labels and factors.
    /// </summary>
    public void KmhUnitToggle(bool isOn)
    {
        if (isOn)
        {
            PlayerPrefsObject.unit(0);
            LoadUnit();
        }
    }

    public void MPHUnitToggle(bool isOn)
    {
        if (isOn)
        {
            PlayerPrefsObject.unit(1);
            LoadUnit();
        }
    }

    #region Thief Mode
    /// <summary>
    /// When the catching splash finishes fading, it waits 2 s, turns the barricades off, deducts
    /// credits and re-levels the police. It then hides the splash and shows a scheduled ad.
    /// </summary>
    void CatchingSplashScreen_OnAlphaFinish()
    {
        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            ActivateBarricades(false);

            SetChaseCredits(ThiefModeResult.Catched);

            catchingSplashScreen.Hide(false);

            AdManager.ShowScheduledAd();
        }, 2);
    }

    /// <summary>
    /// Same as the catching case, but pays escape credits and shows no ad.
    /// </summary>
    void EscapingPanel_OnAlphaFinish()
    {
        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            ActivateBarricades(false);

            SetChaseCredits(ThiefModeResult.Escape);

            escapingPanel.Hide(false);
        }, 2);
    }
    #endregion

    #region Police Mode
    /// <summary>
    /// Used on police cars in Thief mode. Any contact with the player while in Free starts a chase,
    /// whatever the speed. An object without a Car component compares as null and does not match
    /// the player car.
    /// </summary>
    void PoliceCar_OnCollisionEnter(Car sender, Collision collision)
    {
        if (thiefModeState == ThiefModeState.Free)
        {
            bool collidedWithPlayer = collision.gameObject.GetComponent<Car>() == playerCar;

            if (collidedWithPlayer)
            {
                StartChase();
            }
        }
    }

    /// <summary>
    /// Stops counting further hits and shows the escaped splash. That splash's callback then
    /// charges credits and spawns a new thief.
    /// </summary>
    void EndThiefChase()
    {
        timeToEscapeTimeout = 0;
        thiefCar.thiefAI.onCollision -= ThiefCar_OnCollision;
        thiefEscapedSplashScreen.Show();
    }

    /// <summary>
    /// Hit damage scales with relative speed, for example 20 × 0.0085 = 0.17 of full health.
    /// Sustained contact drains 0.15 per second, about 6.7 s from full. When NormalizedDecrease
    /// returns true the thief is caught and the handler detaches.
    /// </summary>
    void ThiefCar_OnCollision(float relativeSpeed, bool collisionEnter)
    {
        // The first hit while the thief is in FindPolice state only switches it to Escaping and refills
        // health. Damage counts only from then on.
        if (thiefCar.thiefAI.thiefState == VehicleThiefAI.State.FindPolice)
        {
            if (collisionEnter)
            {
                thiefCar.thiefAI.SetThiefState(VehicleThiefAI.State.Escaping);
                thiefCar.health.Reset();
                thiefStaminiaBar.value = 1f;
                thiefStaminiaBar.gameObject.SetActive(true);
                // The escape countdown starts fresh from the first hit.
                timeToEscapeTimeout = 0;
                radar.Show();
            }
        }
        else if (thiefCar.thiefAI.thiefState == VehicleThiefAI.State.Escaping)
        {
            bool thiefCatched = false;

            if (collisionEnter)
            {
                thiefCatched = thiefCar.health.NormalizedDecrease(relativeSpeed * 0.0085f);
            }
            else
            {
                thiefCatched = thiefCar.health.NormalizedDecrease(0.15f * Time.deltaTime);
            }

            thiefStaminiaBar.value = thiefCar.health.currentNormalizedHealth;

            if (thiefCatched)
            {
                thiefCar.thiefAI.onCollision -= ThiefCar_OnCollision;
                thiefCatchedSplashScreen.Show();
            }
        }
    }

    /// <summary>
    /// After 2 s, pays the catching credits with the same bonus formula, saves the metrics and logs
    /// the event. It stores the thief level as won, then hides the radar and the stamina bar and
    /// spawns the next thief.
    /// </summary>
    void CatchingThiefSplashScreen_OnAlphaFinish()
    {
        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            int bonus = Mathf.RoundToInt(GameSettings.creditsByCatching * opponentLevel) * Mathf.Abs((int)playerCar.carClass - 3);
            int credits = GameSettings.creditsByCatching + bonus;
            SetCredits(credits, string.Format("{0} (+{1})", credits, bonus), creditsPositiveColor);
            SaveMetrics();

            GAManager.LogEvent("police_mode", "police_chase_end", "police_chase_result", (int)ThiefModeResult.Catched);

            thiefGameLevel = new GameSettings.GameLevel { level = string.Format("{0:0.00}", opponentLevel), won = true };
            PlayerPrefsHelper.SetObject("thiefGameLevel", thiefGameLevel);

            radar.Hide();

            thiefStaminiaBar.gameObject.SetActive(false);

            SetThiefCar();

            thiefCatchedSplashScreen.Hide(false);

            AdManager.ShowScheduledAd();
        }, 2);
    }

    /// <summary>
    /// After 2 s, deducts the loss credits and stores the thief level as not won. Then, as with the
    /// catch, it resets the UI and spawns a new thief.
    /// </summary>
    void EscapingThiefSplashScreen_OnAlphaFinish()
    {
        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            int bonus = Mathf.RoundToInt(GameSettings.creditsByLose * opponentLevel) * Mathf.Abs((int)playerCar.carClass - 3);
            int credits = GameSettings.creditsByLose + bonus;
            SetCredits(-credits, string.Format("{0} (-{1})", credits, bonus), creditsNegativeColor);
            SaveMetrics();

            GAManager.LogEvent("police_mode", "police_chase_end", "police_chase_result", (int)ThiefModeResult.Escape);

            thiefGameLevel = new GameSettings.GameLevel { level = string.Format("{0:0.00}", opponentLevel), won = false };
            PlayerPrefsHelper.SetObject("thiefGameLevel", thiefGameLevel);

            radar.Hide();

            thiefStaminiaBar.gameObject.SetActive(false);

            SetThiefCar();

            thiefEscapedSplashScreen.Hide(false);

            AdManager.ShowScheduledAd();
        }, 2);
    }
    #endregion

    #region Car Test Mode
    /// <summary>
    /// Waits 2 s after the end splash, saves the metrics and leaves through the game manager.
    /// </summary>
    void CarTestEndSplashScreen_OnAlphaFinish()
    {
        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            SaveMetrics();

            gameManager.Exit();
        }, 2);
    }
    #endregion

    /// <summary>
    /// The AI always receives the values. The controller receives them too only when the AI's
    /// overrideControllerSetup is set.
    /// </summary>
    void SetPoliceCarsLevel(float tireFriction, float forceCurveShape)
    {
        foreach (Car policeCar in policeCars)
        {
            policeCar.policeAI.tireFriction = tireFriction;
            policeCar.policeAI.forceCurveShape = forceCurveShape;

            if (policeCar.policeAI.overrideControllerSetup)
            {
                policeCar.controller.tireFriction = tireFriction;
                policeCar.controller.forceCurveShape = forceCurveShape;
            }
        }
    }

    #region Collectables
    /// <summary>
    /// A pickup handler that credits a fixed amount with a localized, upper-first label. The silver
    /// handler below differs only in amount and term.
    /// </summary>
    public void GoldCollectablesGroup_OnPickUp(CollectableGroup group, CollectableItem item)
    {
        int credits = GameSettings.creditsByCollectableItemGold;
        SetCredits(credits, string.Format("{0} +{1}", LocalizationHelper.GetTermTranslation("GOLD_COIN", I2.Loc.Localize.TermModification.ToUpperFirst), credits), creditsPositiveColor);
    }

    public void SilverCollectablesGroup_OnPickUp(CollectableGroup group, CollectableItem item)
    {
        int credits = GameSettings.creditsByCollectableItemSilver;
        SetCredits(credits, string.Format("{0} +{1}", LocalizationHelper.GetTermTranslation("SILVER_COIN", I2.Loc.Localize.TermModification.ToUpperFirst), credits), creditsPositiveColor);
    }
    #endregion

    #region Multiplayer Mode
    /// <summary>
    /// The connection panel is hidden whatever the result. Only a successful join spawns the car
    /// and runs the Multiplayer setup.
    /// </summary>
    void OnLocalJoinedRoom(bool success)
    {
        connectionLoadingPanel.Hide();

        if (success)
        {
            SetPlayerCar();
            MultiplayerModeStart();
        }
    }

    /// <summary>
    /// The splash is shown in Multiplayer no matter what the success flag says.
    /// </summary>
    void OnLocalLeftRoom(bool success)
    {
        if (gameMode == AppConst.GameMode.Multiplayer)
        {
            onLeftRoomSplashScreen.Show();
        }
    }

    /// <summary>
    /// Switches between manual driving and the network test AI. The agent object is active only
    /// while the AI drives, and input is disabled while it does.
    /// </summary>
    public void SwitchTestNetwork()
    {
        if (playerCar.ntTestAI.enabled == false)
        {
            input.enabled = false;
            playerCar.agent.gameObject.SetActive(true);
            playerCar.ntTestAI.enabled = true;
            playerCar.ntTestAI.StartAI();
        }
        else
        {
            input.enabled = true;
            playerCar.agent.gameObject.SetActive(false);
            playerCar.ntTestAI.enabled = false;
            playerCar.ntTestAI.StopAI();
        }
    }

    /// <summary>
    /// Reloads GameScene on its own, which starts the whole load sequence again.
    /// </summary>
    public void OnLeftRoomSplashScreen_TryAgain()
    {
        SceneManager.LoadScene("GameScene");
    }
    #endregion

    /// <summary>
    /// All three trigger types are handled the same way. A car touching the trigger is stopped, has
    /// its inputs zeroed, is logged and is moved 1.5 units above the origin with no rotation. Any
    /// other object's GameObject is destroyed.
    /// </summary>
    public void OnBoundingTrigger(BoundingTrigger boundingTrigger, BoundingTrigger.Type type, Collider collider)
    {
        switch (type)
        {
            case BoundingTrigger.Type.Enter:
                break;
            case BoundingTrigger.Type.Stay:
                break;
            case BoundingTrigger.Type.Exit:
                break;
        }

        Car car = collider.gameObject.GetComponentInParent<Car>();

        if (car != null)
        {
            car.controller.cachedRigidbody.velocity = Vector3.zero;
            car.controller.cachedRigidbody.angularVelocity = Vector3.zero;

            car.controller.throttleInput = 0f;
            car.controller.brakeInput = 0f;
            car.controller.handbrakeInput = 0f;
            car.controller.steerInput = 0f;

            GAManager.LogEvent("game_bug", "bounding_trigger", string.Format("{0} :: {1} :: {2}", boundingTrigger.name, car.name, car.transform.position));

            car.transform.position = Vector3.zero + Vector3.up * 1.5f;
            car.transform.rotation = Quaternion.identity;
        }
        else
        {
            Destroy(collider.gameObject);
        }
    }

    /// <summary>
    /// Forwards the pause state to the player car's Photon view manager.
    /// </summary>
    public void OnPaused(bool paused)
    {
        playerCar.carPhotonViewManager.Paused(paused);
    }

    /// <summary>
    /// Picks the marker prefab for the type and asks the car's map marker to instantiate it on the
    /// map. The default branch falls back to the driver marker.
    /// </summary>
    public void AddMapMarker(Car car, MarkerType markerType)
    {
        RectTransform prefab;

        switch (markerType)
        {
            case MarkerType.Thief:
                prefab = thiefCarMarker;
                break;
            case MarkerType.Police:
                prefab = policeCarMarker;
                break;
            case MarkerType.Driver:
                prefab = driverCarMarker;
                break;
            case MarkerType.Player:
                prefab = playerCarMarker;
                break;
            default:
                prefab = driverCarMarker;
                break;
        }

        car.mapMarker.IntantiateMarker(prefab, map);
    }

    /// <summary>
    /// Destroys each Barricade component, not its GameObject, and then nulls the array entries. The
    /// array keeps its length.
    /// </summary>
    private void DestroyBarricades()
    {
        if (barricades != null && barricades.Length > 0)
        {
            for (int i = 0; i < barricades.Length; i++)
            {
                Destroy(barricades[i]);
            }

            Array.Clear(barricades, 0, barricades.Length);
        }
    }

    /// <summary>
    /// Sets the active state of each barricade's object through GameObjectHelper.
    /// </summary>
    private void ActivateBarricades(bool value)
    {
        if (barricades != null && barricades.Length > 0)
        {
            for (int i = 0; i < barricades.Length; i++)
            {
                GameObjectHelper.Activate(barricades[i], value);
            }
        }
    }

    /// <summary>
    /// The opponent level is clamped to 0..1 and given to every barricade alike. For example, 1.3
    /// becomes 1 and −0.2 becomes 0.
    /// </summary>
    private void SetActivationRatioBarricade(float value)
    {
        if (barricades != null && barricades.Length > 0)
        {
            for (int i = 0; i < barricades.Length; i++)
            {
                barricades[i].activationRatio = Mathf.Clamp01(value);
            }
        }
    }
}
