using UnityEngine.SceneManagement;

/// <summary>
/// Launch parameters of the garage, kept in AppConst.garageScene and read by Garage when its scene
/// starts.
/// </summary>
public class GarageScene {

	public const string sceneName = "GarageScene";

	public Garage.GarageMode garageMode = Garage.GarageMode.Normal;
	public bool play;
	public AppConst.GameMode gameMode = AppConst.GameMode.None;
	public bool toGift;
	public bool fromTestCar;
	public GameSettings.CarGameSetting selectedCarSetting;

	/// <summary>
	/// Single makes the garage the only, active scene, so Garage runs standalone; otherwise it is
	/// added to the current scene.
	/// </summary>
	public void LoadSceneAsync(bool single) {
		Debugger.Log("GarageScene :: LoadSceneAsync :: {0} {1}", garageMode, gameMode);
		SceneManager.LoadSceneAsync(sceneName, single ? LoadSceneMode.Single : LoadSceneMode.Additive);
	}
}
