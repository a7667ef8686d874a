/// <summary>
/// App-wide constants and the values handed from one scene to the next.
/// </summary>
public static class AppConst {

	public enum GameMode {
		None,
		Normal,
		Challenge,
		Thief,
		Police,
		Multiplayer,
		CarTest
	}

	/// <summary>
	/// The city scene Gameplay loads additively under the game scene.
	/// </summary>
	public const string citySceneName = "CityScene";

	/// <summary>
	/// Holds the running build's defaults until the database answer replaces it.
	/// </summary>
	public static ProjectData projectData = new ProjectData();

	/// <summary>
	/// Launch parameters the garage reads when its scene starts.
	/// </summary>
	public static GarageScene garageScene = new GarageScene();

	/// <summary>
	/// Players are matched only with players of the same build version.
	/// </summary>
	public static string GetPhotonGameVersionSettings() {
		return string.Format("v{0}", AppSettingsHelper.version);
	}
}
