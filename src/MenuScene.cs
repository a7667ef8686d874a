using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Goes back to the menu scene. Leaving multiplayer also drops the Photon connection, and leaving a
/// game frees the assets it no longer uses.
/// </summary>
public static class MenuScene {

	public const string sceneName = "MenuScene";

	public static void LoadSceneAsync(bool disconnect = false, bool unloadUnusedAssets = false) {
		Leave(disconnect, unloadUnusedAssets);
		SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
	}

	public static void LoadScene(bool disconnect, bool unloadUnusedAssets) {
		Leave(disconnect, unloadUnusedAssets);
		SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
	}

	static void Leave(bool disconnect, bool unloadUnusedAssets) {
		Debugger.Log("MenuScene :: Leave :: {0} {1}", disconnect, unloadUnusedAssets);
		if (disconnect) {
			PhotonNetwork.Disconnect();
		}
		if (unloadUnusedAssets) {
			Resources.UnloadUnusedAssets();
		}
	}
}
