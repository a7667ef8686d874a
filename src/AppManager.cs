using System;
using UnityEngine;

/// <summary>
/// Starts the app session's services and keeps the clock the reward timers trust. Init runs once
/// from the Bootstrapper; the kept instance finishes the boot on its Start, after the boot scene's
/// ProjectAppManager has woken.
/// </summary>
public class AppManager : MonoBehaviour {

	static DateTime _now = DateTime.UtcNow;

	/// <summary>
	/// The time of the last refresh; the game has no server time, so the device's UTC clock stands in
	/// for it.
	/// </summary>
	public static DateTime now {
		get {
			return _now;
		}
	}

	public static void Init () {
		Debugger.Log("AppManager :: Init");
		GAManager.Init();
		GAManager.StartSession();
		FacebookManager.Init();
		AdManager.Init();
		MultiplayerMessaging.Initialize();
		new GameObject("AppManager").AddComponent<AppManager>();
	}

	public static void RefreshNow (Action callback) {
		_now = DateTime.UtcNow;
		if (callback != null) {
			callback();
		}
	}

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	void Start () {
		ProjectAppManager projectAppManager = FindObjectOfType<ProjectAppManager>();
		if (projectAppManager == null) {
			Debugger.LogError("AppManager :: ProjectAppManager can't find");
			return;
		}
		projectAppManager.OnAppManagerInitialized();
		RefreshNow(projectAppManager.OnReceiveServerTimeCallback);
	}

	void Update () {
		// Follows the best Photon region, which PUN stores once it has pinged the regions.
		MultiplayerMessaging.Update();
	}

	void OnApplicationQuit () {
		GAManager.StopSession();
	}
}
