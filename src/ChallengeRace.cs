/*
 * Race challenge played in a scene loaded additively. Play computes the price, shows the loading
 * panel and loads the scene once the fade-in ends. OnSceneLoaded then starts Prepare, which spawns
 * AI opponents in Compete mode, registers the player as a driver, wires the race events and
 * finally hides the panel and calls RaceController.Init. OnInit starts the countdown and OnStart
 * re-enables the player's controls. Exit records the result with FinalizeRace; ExitRace then
 * removes the opponents and the player's RaceDriver, restores the car's pose and unloads the
 * scene, and OnSceneUnloaded hides the panel. Opponent difficulty and price come from the saved
 * game level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Linq;

public class ChallengeRace : Challenge
{
    [Header("Race")]
    [Space(5)]

    public string sceneName;
    /// <summary>
    /// Passed to the RaceController in Prepare.
    /// </summary>
    public int direction = 1;
    public int laps = 3;
    public RaceHUD raceHUD;

    #region Private Members
    RaceController raceController;

    /// <summary>
    /// The level count and the default min/max pairs below are the bounds passed to
    /// GameSettings.GetLevel.
    /// </summary>
    int levels = 20;

    [System.NonSerialized]
    float defaultMaxTireFriction = 2.5f;
    [System.NonSerialized]
    float defaultMinTireFriction = 1f;
    [System.NonSerialized]
    float defaultMaxForceCurveShape = 0.99999f;
    [System.NonSerialized]
    float defaultMinForceCurveShape = 0.5f;

    [System.NonSerialized]
    int defaultStartingLevel = 10;

    /// <summary>
    /// Loaded in ComputePriceAndRewards and saved again by FinalizeRace.
    /// </summary>
    GameSettings.GameLevel gameLevel;
    float opponentLevel;
    float opponentTireFriction;
    float opponentForceCurveShape;
    #endregion

    public override void Play(ChallengePlayMode playMode)
    {
        base.Play(playMode);

        // Zeroed so values from an earlier run never carry over; ComputePriceAndRewards recomputes
        // them from the saved level.
        opponentLevel = 0f;
        opponentTireFriction = 0f;
        opponentForceCurveShape = 0f;
        ComputePriceAndRewards();

        challengeManager.loadingPanel.Show(delegate() {
            // Subscribing before LoadSceneAsync makes sure this load's event is caught; the
            // handler unsubscribes itself.
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        }, 0f);
    }

    public override void Exit()
    {      
        // FinalizeRace reads raceController, so Exit depends on Prepare having run.
        FinalizeRace(raceController.playerRaceDriver.finalPosition);
        base.Exit();

        // Teardown starts only once the loading panel has fully faded in.
        challengeManager.loadingPanel.Show(delegate() {
            StartCoroutine(ExitRace());
        }, 0f);
    }

    #region Async Race Methods
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Unsubscribing first keeps later scene loads from running Prepare again.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        StartCoroutine(Prepare());
    }

    void OnSceneUnloaded(Scene scene)
    {
        Resources.UnloadUnusedAssets();
        SceneManager.sceneUnloaded -= OnSceneUnloaded;

        challengeManager.loadingPanel.progressBarValue = 0f;
        challengeManager.loadingPanel.Hide(delegate() {
            // The player's controls come back only after the panel has faded out.
            if (playerCar.input.disabledCarControls) {
                playerCar.input.disabledCarControls = false;
            }
        });
    }

    IEnumerator Prepare() {
        // Progress example in Compete with 6 grid slots: 2 + 6 = 8 steps of 0.125 each, one after
        // the car list and one per opponent (5), which reaches 0.75 before being set to 1.
        // Practice uses 1/2 = 0.5.
        float progressSteps = 2f;
        raceController = FindObjectOfType<RaceController>();
        raceController.direction = this.direction;
        RaceTrackGridPosition[] positions = raceController.gridPositions;
        RaceDriver raceDriver;
        // only if the challenge is a Compete type needs to create opponents and the player car
        if (playMode == ChallengePlayMode.Compete) {
            progressSteps += positions.Length;
            progressSteps = 1f / progressSteps;
            GameSettings.CarGameSetting selected = null;
            // Opponent cars are drawn only from the car classes allowed for the player's class and
            // the opponent level.
            Car.CarClass[] allowedCarClasses = GameSettings.GetAllowedCarClasses(playerCar.carClass, opponentLevel);
            GameSettings.CarGameSetting[] carSettings = 
                GameSettings.GetCarSettings().Where( cs => allowedCarClasses.Contains(cs.carClass)).ToArray();

            challengeManager.loadingPanel.progressBarValue += progressSteps;
            yield return null;

            // One slot fewer than there are grid positions gets an AI; opponents take grid numbers
            // 1 to n-1 and the player takes the last, n.
            for (int i = 0; i < positions.Length - 1; i++) {
                MathHelper.SeedRandom();
                selected = carSettings[Random.Range(0, carSettings.Length)];

                Car prefab = GameSettings.GetCarPrefab(selected.name);
                Car car = Car.InstantiateCar(prefab, Car.Mode.Race);
                // For example, "#0 - Driver_0".
                car.name = string.Format("#{0} - {1}", i, "Driver_" + i);

                gameplay.AddMapMarker(car, Gameplay.MarkerType.Driver);

                raceDriver = car.gameObject.AddComponent<RaceDriver>();
                raceDriver.SetDriver(
                    i + 1, "Driver_" + i, false, car.raceDriverAI, 
                    raceController.track, raceController.direction, 
                    car.controller.cachedRigidbody, car.positionSensorTransform, 
                    raceController.alternativeTrack, raceController.gridDistance);

                raceController.onRaceStart.AddListener(raceDriver.StartRace);
                raceController.AddDriver(raceDriver);

                challengeManager.loadingPanel.progressBarValue += progressSteps;
                // Yielding after each car spreads the spawning over frames and lets the progress
                // bar redraw.
                yield return null;
            }
        }
        else {
            progressSteps = 1f / progressSteps;
            challengeManager.loadingPanel.progressBarValue += progressSteps;
            yield return null;
        }
        // Only non-player drivers are changed. In Practice the list is still empty here, so
        // nothing happens.
        SetCarsLevel(opponentTireFriction, opponentForceCurveShape);
        raceDriver = playerCar.gameObject.AddComponent<RaceDriver>();
        raceDriver.SetDriver(
            positions.Length, "PlayerCar_" + (positions.Length - 1), true, null, raceController.track, raceController.direction, 
            playerCar.controller.cachedRigidbody, playerCar.positionSensorTransform, null, raceController.gridDistance);
        // Controls stay disabled until OnStart runs when the race starts.
        playerCar.input.disabledCarControls = true;
        playerCar.ResetCar(Vector3.zero, Quaternion.identity);
        raceController.onRaceStart.AddListener( raceDriver.StartRace );
        raceController.onRaceStart.AddListener( OnStart );
        raceController.AddDriver(raceDriver);
        raceController.onInit.AddListener(OnInit);
        raceController.onDriverRaceEnd.AddListener(OnDriverRaceEnd);
        // Practice uses int.MaxValue laps, so a practice race does not end on lap count.
        raceController.laps = playMode == ChallengePlayMode.Compete ? laps : int.MaxValue;
        raceHUD.SetRaceController(raceController, raceDriver);
        raceHUD.Activate(true);
        // The bar is shown full for one second before the panel fades out.
        challengeManager.loadingPanel.progressBarValue = 1f;
        yield return new WaitForSeconds(1f);
        challengeManager.loadingPanel.progressBarValue = 0f;
        challengeManager.loadingPanel.Hide(delegate() {
            // RaceController.Init runs after the fade-out; its onInit event leads to OnInit and
            // the countdown.
            raceController.Init();
        });
    }

    IEnumerator ExitRace() {
        yield return null;
        if (playMode == ChallengePlayMode.Compete) {
            for (int i = 0; i < raceController.raceDrivers.Count; i++) {
                if (!raceController.raceDrivers[i].isPlayer) {
                    // AI cars are destroyed entirely; the player car only loses its RaceDriver
                    // component.
                    Destroy(raceController.raceDrivers[i].gameObject);
                }
            }
        }
        Destroy(raceController.playerRaceDriver);
        if (raceController.countdownCoroutine != null) {
            StopCoroutine(raceController.countdownCoroutine);
        }
        raceHUD.Activate(false);
        challengeManager.RestoreInitialCarState();
        // Subscribed before the unload so OnSceneUnloaded catches it and finishes the exit.
        SceneManager.sceneUnloaded += OnSceneUnloaded;
        SceneManager.UnloadSceneAsync(sceneName);
    }

    #endregion

    #region Racing Event Methods
    
    void OnInit() {
        raceController.StartCountdown(8);
    }

    void OnDriverRaceEnd(RaceDriver driver) {
        if (driver.isPlayer) {
            // The HUD shows the reward for the player's finishing position; credits are only
            // granted by FinalizeRace in Compete mode.
            int earnedValue = GetEarnedValue(driver.finalPosition);
            
            raceHUD.SetFinalRewardText(earnedValue);
        }
    }
    
    void OnStart() {
        playerCar.input.disabledCarControls = false;
    }

    #endregion

    void SetCarsLevel(float tireFriction, float forceCurveShape) {
        for (int i = 0; i < raceController.raceDrivers.Count; i++) {
            if (raceController.raceDrivers[i].isPlayer) continue;
            VehicleRaceDriverAI raceDriverAI = raceController.raceDrivers[i].raceDriverAI;
            // overrideControllerSetup is set to true just above, so the check below always passes.
            raceDriverAI.overrideControllerSetup = true;
            raceDriverAI.tireFriction = tireFriction;
            raceDriverAI.forceCurveShape = forceCurveShape;
            if (raceDriverAI.overrideControllerSetup) {
                raceDriverAI.controller.tireFriction = tireFriction;
                raceDriverAI.controller.forceCurveShape = forceCurveShape;
            }
        }
    }

    int GetEarnedValue(int finalPosition) {
        // With a reward of 400: 1st 400, 2nd 220, 3rd 140, 4th 80, 5th 40, 6th 20, 7th or lower 0.
        // Each share is rounded down.
        switch (finalPosition) {
            case 1:
                return leveledReward;
            case 2:
                return Mathf.FloorToInt(leveledReward * 0.55f);
            case 3:
                return Mathf.FloorToInt(leveledReward * 0.35f);
            case 4:
                return Mathf.FloorToInt(leveledReward * 0.2f);
            case 5:
                return Mathf.FloorToInt(leveledReward * 0.1f);
            case 6:
                return Mathf.FloorToInt(leveledReward * 0.05f);
            default:
                return 0;
        }
    }

    void FinalizeRace(int finalPosition) {
        // Credits count only when the mode is Compete and both the race and the player have
        // finished; leaving early earns nothing.
        if (playMode == ChallengePlayMode.Compete 
            && raceController.raceState == RaceController.RaceState.Finish 
            && raceController.playerRaceDriver.driverState == RaceDriver.DriverState.Finish) {
            earnedCredits = GetEarnedValue(finalPosition);
            updateCredits = true;
            // The level is stored as a two-decimal string (0.5 becomes "0.50"), and a top-three
            // finish counts as won.
            gameLevel = new GameSettings.GameLevel(){level = string.Format("{0:0.00}", opponentLevel), won = finalPosition <= 3};
            PlayerPrefsHelper.SetObject("challengeRaceGameLevel", gameLevel);
        }
        else {
            earnedCredits = 0;
            updateCredits = false;
        }
    }

    public override void ComputePriceAndRewards()
    {
        // A new GameLevel is the default when nothing has been saved yet.
        gameLevel = PlayerPrefsHelper.GetObject("challengeRaceGameLevel", new GameSettings.GameLevel());
        GameSettings.GetLevel(gameLevel, levels, defaultStartingLevel, defaultMinTireFriction, 
            defaultMaxTireFriction, defaultMinForceCurveShape, defaultMaxForceCurveShape,
            out opponentLevel, out opponentTireFriction, out opponentForceCurveShape);
        // The surcharge grows with opponent level and with the car class's distance from 3: times
        // 3 for class A, 2 for B and 1 for C. With price 100, level 0.5 and class B: extra = 50 * 2
        // = 100, price 200, reward 400.
        int extra = Mathf.RoundToInt(price * opponentLevel) * Mathf.Abs((int)(playerCar.carClass - 3));
        leveledReward = (price + extra) * 2;
        leveledPrice = (price + extra);
    }
}
