/*
 * Forwards analytics calls to a GoogleAnalyticsV4 component on a prefab that is loaded from
 * Resources and instantiated the first time a static method needs it. Every static method writes a
 * debug log first and then returns early when reporting is disabled, which debug builds force on.
 * During serialization the component fills the tracker's product name, bundle identifier and
 * version from the app settings once.
 */
using UnityEngine;

[RequireComponent(typeof(GoogleAnalyticsV4))]
public class GAManager : MonoBehaviour, ISerializationCallbackReceiver {

	const string RESOURCE_NAME = "Core/GAManager";
	static GAManager _instance;
	static GAManager instance {
		get {
			if (_instance == null) {
				GAManager prefab = Resources.Load<GAManager>(RESOURCE_NAME);
				if (prefab != null) {
					_instance = Instantiate<GAManager>(prefab);
					GameObjectHelper.RemoveCloneInName(_instance);
				} else {
					Debugger.LogError("the resource GAManager prefab can't find");
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// When true, calls are still logged locally but nothing reaches the tracker.
	/// </summary>
	public bool disableReport;

	GoogleAnalyticsV4 ga;

	bool filled = false;
	/// <summary>
	/// An instance field, so each copy starts false and runs this setup in its own Awake.
	/// </summary>
	bool initialized = false;

	void Awake() {
		// ga is not serialized, so a copy made by Instantiate looks its tracker up again.
		ga = GetComponent<GoogleAnalyticsV4>();
		if (!initialized) {
			DontDestroyOnLoad(this);
			initialized = true;

			// Overrides the serialized value, so debug builds never send analytics.
			if (Debugger.isDebugging) {
				disableReport = true;
			}
		}
	}

	// Analytics

	public static void StartSession () {
		Debugger.Log("GA Manager :: StartSession");
		if (instance.disableReport) {
			return;
		}
		instance.ga.StartSession();
	}
	public static void StopSession () {
		Debugger.Log("GA Manager :: StopSession");
		if (instance.disableReport) {
			return;
		}
		instance.ga.StopSession();
	}
	public static void LogScreen (object title) {
		Debugger.Log("GA Manager :: LogScreen :: {0}", title);
		if (instance.disableReport) {
			return;
		}
		// ToString lets callers pass enums or other objects as screen titles.
		instance.ga.LogScreen(title.ToString());
	}
	public static void LogScreen (string format, params object[] args) {
		// The string is formatted twice, once for the log and once for the tracker.
		Debugger.Log("GA Manager :: LogScreen :: {0}", string.Format(format, args));
		if (instance.disableReport) {
			return;
		}
		instance.ga.LogScreen(string.Format(format, args));
	}
	public static void LogEvent (string eventCategory) {
		Debugger.Log("GA Manager :: LogEvent :: {0}", eventCategory);
		if (instance.disableReport) {
			return;
		}
		instance.ga.LogEvent(eventCategory, string.Empty, string.Empty, 0);
	}
	public static void LogEvent (string eventCategory, string eventAction, string eventLabel = "", int value = 0) {
		Debugger.Log("GA Manager :: LogEvent :: {0} - {1} - {2} :: {3}", eventCategory, eventAction, eventLabel, value);
		if (instance.disableReport) {
			return;
		}
		instance.ga.LogEvent(eventCategory, eventAction, eventLabel, value);
	}
	public static void LogTransaction (string transID, string affiliation, float revenue) {
		Debugger.Log("GA Manager :: LogTransaction :: {0} - {1}: {2}", transID, affiliation, revenue);
		if (instance.disableReport) {
			return;
		}
		instance.ga.LogTransaction(transID, affiliation, revenue, 0, 0);
	}
	public static void LogItem (string transID, string name, string sku, string category, float price, int quantity) {
		// Quantity is printed before price, with two decimals, e.g. 3 and 1.5 log as "3 x 1.50".
		Debugger.Log("GA Manager :: LogItem :: {0} - {1} ({2} {3}): {4} x {5:0.00}", transID, name, sku, category, quantity, price);
		if (instance.disableReport) {
			return;
		}
		instance.ga.LogItem(transID, name, sku, category, price, quantity);
	}

	public void OnAfterDeserialize() {
	}

	public void OnBeforeSerialize() {
		// Guarded by filled so the app settings are written only on the first serialization of
		// each object.
		if (!filled) {
			gameObject.SetActive(false);
			ga = GetComponent<GoogleAnalyticsV4>();
			ga.productName = AppSettingsHelper.productName;
			ga.bundleIdentifier = AppSettingsHelper.identifier;
			ga.bundleVersion = AppSettingsHelper.version;
			gameObject.SetActive(true);
			filled = true;
		}
	}


	public static void Init () {
		instance._Init();
	}
	void _Init () {
	}
}
