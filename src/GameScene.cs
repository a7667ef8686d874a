using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game scene with the mode (and test car) Gameplay reads when it wakes.
/// </summary>
public static class GameScene {

	public const string sceneName = "GameScene";

	public static AppConst.GameMode gameMode { get; private set; }

	public static GameSettings.CarGameSetting testCarSetting { get; private set; }

	public static void LoadSceneAsync(AppConst.GameMode mode, GameSettings.CarGameSetting carSetting = null) {
		Debugger.Log("GameScene :: LoadSceneAsync :: {0}", mode);
		gameMode = mode;
		testCarSetting = carSetting;
		SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
	}
}
