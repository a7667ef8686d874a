using System;
using UnityEngine;

/// <summary>
/// The app's own settings, read once from the AppSettings text asset, and the render options the
/// options panel switches.
/// </summary>
public static class AppSettingsHelper {

	const string RESOURCE_NAME = "AppSettings";

	[Serializable]
	public class AppSettings {
		public string identifier;
		public string productName;
		public string version;
	}

	static AppSettings _settings;
	static AppSettings settings {
		get {
			if (_settings == null) {
				_settings = JsonUtility.FromJson<AppSettings>(Resources.Load<TextAsset>(RESOURCE_NAME).text);
			}
			return _settings;
		}
	}

	public static string identifier {
		get {
			return settings.identifier;
		}
	}

	public static string productName {
		get {
			return settings.productName;
		}
	}

	public static string version {
		get {
			return settings.version;
		}
	}

	public static bool fog { get; set; }

	public static bool shadows { get; private set; }

	public static void SetShadows(bool value, LightShadows type) {
		Debugger.Log("AppSettingsHelper :: SetShadows :: {0} {1}", value, type);
		shadows = value;
	}
}
