/*
 * Holds the game's tuning values and car catalogue in one lazily created component that static
 * getters read from. The instance is copied from a prefab in Resources, or built as a bare
 * component when none is found. Its Awake sorts the cars by garage order and merges each car's
 * saved lock state from PlayerPrefs. Static lookups then filter that sorted list by police flag,
 * selectability, price and state, and state changes go both to the in-memory setting and to
 * PlayerPrefs. It also maps an opponent level to allowed car classes and turns a saved level into
 * clamped tire friction and force curve values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameSettings : MonoBehaviour {

	private const string RESOURCE_NAME = "Game/GameSettings";

	/// <summary>
	/// Null until the first read of instance; after that every static getter uses this one object.
	/// </summary>
	protected static GameSettings _instance;

	public int _startingCredits;
	public CarGameSetting[] carSettings;
	[Header("Credits Settings")]
	[Space(5.0f)]
	public int _creditsByEscaping;
	public int _creditsByCatching;
	public int _creditsByLose;
	public int _creditsByEach10Km;
	public int _creditsByCollectableItemGold;
	public int _creditsByCollectableItemSilver;
	public int _creditsByRewardedVideo;
	/// <summary>
	/// These initializers apply only where the loaded prefab has no serialized value of its own.
	/// </summary>
	public int _fbDailyShareStartReward = 5000;
	public int _fbDailyShareIncrement = 2000;
	public int _fbDailyShareLimit = 10;
	public int _fbDailyShareHours = 24;
	public int _fbDailyInviteStartReward = 4000;
	public int _fbDailyInviteIncrement = 1500;
	public int _fbDailyInviteLimit = 10;
	public int _fbDailyInviteHours = 24;
	public int _dailyRewardedVideoReward = 500;
	public int _dailyRewardedVideoLimit = 10;
	public int _dailyRewardedVideoHours = 24;

	/// <summary>
	/// PlayerPrefs key holding each car's saved state.
	/// </summary>
	protected const string playerPrefsGameSettingsKey = "gameSettings";
	/// <summary>
	/// Filled by MergeCarSettingsWithPlayerPrefs; _SetCarGameState expects it to already hold an
	/// entry for every configured car.
	/// </summary>
	protected PlayerPrefsGameSettings gameSettings;

	/// <summary>
	/// Instantiating the loaded asset gives a scene copy whose Awake runs the sort and merge; later
	/// state changes land on that copy.
	/// </summary>
	protected static GameSettings instance {
		get {
			if(_instance == null) {
				var gameSettingsGO = Resources.Load<GameSettings>(RESOURCE_NAME);

				if(gameSettingsGO != null) {
					_instance = Instantiate(gameSettingsGO);
					GameObjectHelper.RemoveCloneInName(_instance);
				}
				else {
					// Without the resource the component gets only its declared field
					// initializers.
					var gameObject = new GameObject();
					_instance = gameObject.AddComponent<GameSettings>();
				}
			}

			return _instance;
		}
	}
	public static int startingCredits {
		get { return instance._startingCredits; }
	}
	public static int creditsByEscaping {
		get { return instance._creditsByEscaping; }
	}
	public static int creditsByCatching {
		get { return instance._creditsByCatching; }
	}
	public static int creditsByLose {
		get { return instance._creditsByLose; }
	}
	public static int creditsByEach10Km {
		get { return instance._creditsByEach10Km; }
	}
	public static int creditsByCollectableItemGold {
		get { return instance._creditsByCollectableItemGold; }
	}
	public static int creditsByCollectableItemSilver {
		get { return instance._creditsByCollectableItemSilver; }
	}
	public static int creditsByRewardedVideo {
		get { return instance._creditsByRewardedVideo; }
	}
	public static int fbDailyShareStartReward {
		get { return instance._fbDailyShareStartReward; }
	}
	public static int fbDailyShareIncrement {
		get { return instance._fbDailyShareIncrement; }
	}
	public static int fbDailyShareLimit {
		get { return instance._fbDailyShareLimit; }
	}
	public static int fbDailyShareHours {
		get { return instance._fbDailyShareHours; }
	}
	public static int fbDailyInviteStartReward {
		get { return instance._fbDailyInviteStartReward; }
	}
	public static int fbDailyInviteIncrement {
		get { return instance._fbDailyInviteIncrement; }
	}
	public static int fbDailyInviteLimit {
		get { return instance._fbDailyInviteLimit; }
	}
	public static int fbDailyInviteHours {
		get { return instance._fbDailyInviteHours; }
	}
	public static int dailyRewardedVideoReward {
		get { return instance._dailyRewardedVideoReward; }
	}
	public static int dailyRewardedVideoLimit {
		get { return instance._dailyRewardedVideoLimit; }
	}
	public static int dailyRewardedVideoHours {
		get { return instance._dailyRewardedVideoHours; }
	}

	/// <summary>
	/// Keeps the cached instance alive across scene loads, so _instance does not become a destroyed
	/// object.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(this);

		// Throws when no cars are configured; the merge and every lookup below assume a non-empty
		// array.
		if(carSettings == null || carSettings.Length == 0)
			throw new Exception("carSettings == null || carSettings.Length == 0");

		// Sorting here makes every First, Where and index below follow garage order; OrderBy is
		// stable, so equal garageOrder values keep their configured order.
		carSettings = carSettings.OrderBy((c) => c.garageOrder).ToArray();

		MergeCarSettingsWithPlayerPrefs();
	}

	void MergeCarSettingsWithPlayerPrefs() {
		var carSettingsChanged = false;
		// When nothing is saved yet, an empty PlayerPrefsGameSettings is used, so every car counts
		// as new.
		gameSettings = PlayerPrefsHelper.GetObject(playerPrefsGameSettingsKey, new PlayerPrefsGameSettings());

		var carSettingIndex = 0;
		foreach(var carSetting in carSettings) {
			// Names match case-insensitively. Saved entries for cars no longer configured stay in
			// the list but are never read.
			var playerPrefsCarSetting = gameSettings.carSettings.FirstOrDefault((ppcs) => ppcs.name.Equals(carSetting.name, StringComparison.InvariantCultureIgnoreCase));
			// A car with no saved entry starts in its configured defaultState.
			if(playerPrefsCarSetting == null) {
				playerPrefsCarSetting = new PlayerPrefsCarGameSetting() {
					name = carSetting.name,
					state = carSetting.defaultState
				};
				gameSettings.carSettings.Add(playerPrefsCarSetting);

				carSettingsChanged = true;
			}

			// The saved state wins over defaultState for cars already known.
			carSetting.currentState = playerPrefsCarSetting.state;
			// Index is the position after sorting: garageOrder values 3, 1, 2 give indexes 2, 0,
			// 1.
			carSetting.index = carSettingIndex;

			carSettingIndex++;
		}

		// Saves only when entries were added, avoiding a write on every launch.
		if(carSettingsChanged) {
			PlayerPrefsHelper.SetObject(playerPrefsGameSettingsKey, gameSettings);
		}
	}

	public static GameSettings.CarGameSetting[] GetCarSettings() {
		return instance.carSettings;
	}
	/// <summary>
	/// Returns the first locked, selectable car priced above playerCredits, after passing over
	/// `skip` matches, or null when none remain. civil and police choose which kinds qualify, and
	/// both false returns null. A non-null forcedUnlockMode must also match the car's mode.
	/// </summary>
	public static GameSettings.CarGameSetting GetNextLockCarSettings(bool civil, bool police, int playerCredits, int skip = 0, ForcedUnlockMode? forcedUnlockMode = null) {
		if(civil && police) {
			if(forcedUnlockMode == null)
				return instance.carSettings.Where((cs) => cs.credits > playerCredits && cs.selectable && cs.currentState == Car.GameState.Locked).Skip(skip).FirstOrDefault();
			else
				return instance.carSettings.Where((cs) => cs.credits > playerCredits && cs.selectable && cs.currentState == Car.GameState.Locked && cs.forcedUnlockMode == forcedUnlockMode).Skip(skip).FirstOrDefault();
		}
		else if(civil && !police) {
			if(forcedUnlockMode == null)
				return instance.carSettings.Where((cs) => !cs.isPoliceCar && cs.selectable && cs.credits > playerCredits && cs.currentState == Car.GameState.Locked).Skip(skip).FirstOrDefault();
			else
				return instance.carSettings.Where((cs) => !cs.isPoliceCar && cs.selectable && cs.credits > playerCredits && cs.currentState == Car.GameState.Locked && cs.forcedUnlockMode == forcedUnlockMode).Skip(skip).FirstOrDefault();
		}
		else if(!civil && police) {
			if(forcedUnlockMode == null)
				return instance.carSettings.Where((cs) => cs.isPoliceCar && cs.selectable && cs.credits > playerCredits && cs.currentState == Car.GameState.Locked).Skip(skip).FirstOrDefault();
			else
				return instance.carSettings.Where((cs) => cs.isPoliceCar && cs.selectable && cs.credits > playerCredits && cs.currentState == Car.GameState.Locked && cs.forcedUnlockMode == forcedUnlockMode).Skip(skip).FirstOrDefault();
		}

		return null;
	}
	public static GameSettings.CarGameSetting GetSelectedCarSetting() {
		return instance._GetCarSetting(PlayerPrefsObject.selectedCar());
	}
	public static Car GetSelectedCarPrefab() {
		return instance._GetSelectedCarPrefab(civil: true, police: true);
	}
	public static Car GetSelectedCivilCarPrefab() {
		return instance._GetSelectedCarPrefab(civil: true, police: false);
	}
	public static Car GetSelectedPoliceCarPrefab() {
		return instance._GetSelectedCarPrefab(civil: false, police: true);
	}
	public static Car GetCarPrefab(string prefabName) {
		return instance._GetCarPrefab(prefabName);
	}
	public static void SetCarGameState(string carPrefabName, Car.GameState state) {
		instance._SetCarGameState(carPrefabName, state);
	}
	public static GameSettings.CarGameSetting GetCarSetting(string carPrefabName) {
		return instance._GetCarSetting(carPrefabName);
	}
	public static GameSettings.CarGameSetting UnlockCar(string carPrefabName) {
		instance._SetCarGameState(carPrefabName, Car.GameState.Unlocked);
		return instance._GetCarSetting(carPrefabName);
	}

	/// <summary>
	/// The emptiness test reads selectedCar in every branch, so civil and police lookups also
	/// return null while it is empty.
	/// </summary>
	Car _GetSelectedCarPrefab(bool civil, bool police) {
		Car carPrefab = null;

		if(!SystemHelper.IsNullOrEmpty(PlayerPrefsObject.selectedCar())) {
			if(civil && police)
				carPrefab = _GetCarPrefab(PlayerPrefsObject.selectedCar());
			else if(civil && !police)
				carPrefab = _GetCarPrefab(PlayerPrefsObject.selectedCivilCar());
			else if(!civil && police)
				carPrefab = _GetCarPrefab(PlayerPrefsObject.selectedPoliceCar());
		}

		return carPrefab;
	}
	Car _GetCarPrefab(string prefabName) {
		// Resources.Load returns null when no Car prefab exists at that path.
		return Resources.Load<Car>(GetCarResourcePath(prefabName));
	}
	void _SetCarGameState(string carPrefabName, Car.GameState state) {
		// First throws InvalidOperationException for an unknown name. The second First relies on
		// the merge having added a saved entry for every configured car.
		var carSetting = carSettings.First((cs) => cs.name.Equals(carPrefabName, StringComparison.InvariantCultureIgnoreCase));

		var playerPrefsCarSetting = gameSettings.carSettings.First((ppcs) => ppcs.name.Equals(carSetting.name, StringComparison.InvariantCultureIgnoreCase));
		playerPrefsCarSetting.state = state;
		// The whole saved object is written back on each state change, before the in-memory
		// setting is updated.
		PlayerPrefsHelper.SetObject(playerPrefsGameSettingsKey, gameSettings);

		// Updating currentState as well keeps filters such as GetNextLockCarSettings in step
		// without reloading.
		carSetting.currentState = state;
	}
	CarGameSetting _GetCarSetting(string carPrefabName) {
		return carSettings.FirstOrDefault((cs) => cs.name.Equals(carPrefabName, StringComparison.InvariantCultureIgnoreCase));
	}
	CarGameSetting[] _GetUnlockedCarSettings() {
		return carSettings.Where((cs) => cs.currentState == Car.GameState.Unlocked).ToArray();
	}

	public static string GetCarResourcePath(string carName) {
		// Prefabs are expected under Game/Cars, e.g. "Game/Cars/Sedan".
		return string.Format("Game/Cars/{0}", carName);
	}
	public static bool HasCar() {
		return !SystemHelper.IsNullOrEmpty(PlayerPrefsObject.selectedCar());
	}
	public static bool HasCivilCar() {
		return !SystemHelper.IsNullOrEmpty(PlayerPrefsObject.selectedCivilCar());
	}
	public static bool HasPoliceCar() {
		return !SystemHelper.IsNullOrEmpty(PlayerPrefsObject.selectedPoliceCar());
	}
	/// <summary>
	/// First throws when no car matches, for example when no car is selectable.
	/// </summary>
	public static CarGameSetting GetFirstCarSetting(bool onlySelectables = true) {
		if(onlySelectables)
			return instance.carSettings.First((cs) => cs.selectable);
		else
			return instance.carSettings.First();
	}
	public static CarGameSetting GetFirstCivilCarSetting(bool onlySelectables = true) {
		if(onlySelectables)
			return instance.carSettings.First((cs) => !cs.isPoliceCar && cs.selectable);
		else
			return instance.carSettings.First((cs) => !cs.isPoliceCar);
	}
	public static CarGameSetting GetFirstPoliceCarSetting(bool onlySelectables = true) {
		if(onlySelectables)
			return instance.carSettings.First((cs) => cs.isPoliceCar && cs.selectable);
		else
			return instance.carSettings.First((cs) => cs.isPoliceCar);
	}
	/// <summary>
	/// Integer Random.Range excludes its upper bound, so the index stays within a non-empty array.
	/// </summary>
	public static CarGameSetting GetRandomCarSetting(bool onlySelectables = true) {
		MathHelper.SeedRandom();

		if(onlySelectables) {
			var selectableCarSettings = instance.carSettings.Where((cs) => cs.selectable).ToArray();
			return selectableCarSettings[UnityEngine.Random.Range(0, selectableCarSettings.Length)];
		}
		else
			return instance.carSettings[UnityEngine.Random.Range(0, instance.carSettings.Length)];
	}

	/// <summary>
	/// Higher opponentLevel shifts toward class A. Comparisons are strict, so with default A a
	/// level of exactly 0.5 gives {B, A}, and with default B a level of 0.6 also gives {B, A}. A
	/// and the other classes use thresholds 0.5/0.3/0.15 and 0.75/0.5/0.25. Any other class returns
	/// just itself.
	/// </summary>
	public static Car.CarClass[] GetAllowedCarClasses(Car.CarClass defaultCarClass, float opponentLevel) {
		Car.CarClass[] carClasses;

		switch(defaultCarClass) {
		case Car.CarClass.A:
			if(opponentLevel > 0.5f)
				carClasses = new Car.CarClass[] { Car.CarClass.A };
			else if(opponentLevel > 0.3f)
				carClasses = new Car.CarClass[] { Car.CarClass.B, Car.CarClass.A };
			else if(opponentLevel > 0.15f)
				carClasses = new Car.CarClass[] { Car.CarClass.C, Car.CarClass.B };
			else
				carClasses = new Car.CarClass[] { Car.CarClass.C };
			break;
		case Car.CarClass.B:
			if(opponentLevel > 0.75f)
				carClasses = new Car.CarClass[] { Car.CarClass.A };
			else if(opponentLevel > 0.5f)
				carClasses = new Car.CarClass[] { Car.CarClass.B, Car.CarClass.A };
			else if(opponentLevel > 0.25f)
				carClasses = new Car.CarClass[] { Car.CarClass.C, Car.CarClass.B };
			else
				carClasses = new Car.CarClass[] { Car.CarClass.C };
			break;
		case Car.CarClass.C:
			if(opponentLevel > 0.75f)
				carClasses = new Car.CarClass[] { Car.CarClass.A };
			else if(opponentLevel > 0.5f)
				carClasses = new Car.CarClass[] { Car.CarClass.B, Car.CarClass.A };
			else if(opponentLevel > 0.25f)
				carClasses = new Car.CarClass[] { Car.CarClass.C, Car.CarClass.B };
			else
				carClasses = new Car.CarClass[] { Car.CarClass.C };
			break;
		default:
			carClasses = new Car.CarClass[] { defaultCarClass };
			break;
		}

		return carClasses;
	}
	/// <summary>
	/// With levels 10 a step is 0.1. A saved "0.4" that was won gives 0.5, and one that was lost
	/// gives 0.3. With nothing saved, startingLevel 3 gives 0.3. The result is clamped to 0..1 and
	/// used as the lerp factor, so 0.5 yields the midpoint of each friction and curve range.
	/// </summary>
	public static void GetLevel(GameLevel gameLevel, int levels, int startingLevel, float minTireFriction, float maxTireFriction, float minForceCurveShape, float maxForceCurveShape, out float level, out float tireFriction, out float forceCurveShape) {
		var oneLevelFraction = 1.0f / levels;
		if(gameLevel != null && !SystemHelper.IsNullOrEmpty(gameLevel.level))
			level = float.Parse(gameLevel.level) + (gameLevel.won ? oneLevelFraction : -oneLevelFraction);
		else
			level = startingLevel * oneLevelFraction;

		level = Mathf.Clamp01(level);

		tireFriction = Mathf.Lerp(minTireFriction, maxTireFriction, level);
		forceCurveShape = Mathf.Lerp(minForceCurveShape, maxForceCurveShape, level);

		Debugger.Log("level {0:0.00}, tireFriction {1:0.00}, forceCurveShape {2:0.00}", level, tireFriction, forceCurveShape);
	}

	[Serializable]
	public class CreditsForDistanceItem {
		public float distance;
		public int credits;
	}
	[Serializable]
	public class GameLevel {
		/// <summary>
		/// Stored as text and parsed by GetLevel; won decides whether one level step is added or
		/// removed.
		/// </summary>
		public string level;
		public bool won;
	}

	[Serializable]
	public class CarGameSetting {
		public string name;
		/// <summary>
		/// Sort key applied in Awake.
		/// </summary>
		public int garageOrder;

		public Car.CarClass carClass = Car.CarClass.C;
		public Car.GameState defaultState;
		/// <summary>
		/// Price compared against player credits in GetNextLockCarSettings.
		/// </summary>
		public int credits;
		public bool selectable = true;
		public bool isPoliceCar;
		public ForcedUnlockMode forcedUnlockMode;

		/// <summary>
		/// Properties rather than fields, so Unity does not serialize them; Awake fills both during
		/// the merge.
		/// </summary>
		public Car.GameState currentState { get; set; }
		public int index { get; set; }
	}

	[Serializable]
	protected class PlayerPrefsGameSettings {
		/// <summary>
		/// The whole list is saved under playerPrefsGameSettingsKey through PlayerPrefsHelper.
		/// </summary>
		public List<PlayerPrefsCarGameSetting> carSettings = new List<PlayerPrefsCarGameSetting>();
	}
	[Serializable]
	protected class PlayerPrefsCarGameSetting {
		public string name;
		public Car.GameState state;
	}

	/// <summary>
	/// Used as an extra filter in GetNextLockCarSettings when a mode is passed.
	/// </summary>
	public enum ForcedUnlockMode {
		None = 0,
		ShareLink = 1
	}
}
