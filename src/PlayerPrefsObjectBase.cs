/*
 * Holds one lazily created T per closed type, and builds preference keys by prefixing them with
 * the string T's GetFormattedPrefix returns.
 */
using UnityEngine;

#region PlayerPrefsObjectBase<T>


/// The base class for PlayerPrefsObject using CRTP ("Curiously Recurring Template Pattern")
public abstract class PlayerPrefsObjectBase<T> where T : PlayerPrefsObject, new()
{
	static T _instance;
	protected PlayerPrefsObjectBase() {
	}

	public static T instance {
		get {
			if (_instance == null) {
				_instance = new T();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Swaps in a fresh T, so state held by the old object is dropped.
	/// </summary>
	public static void Reset() {
		_instance = null;
		_instance = new T();
	}

	protected static string prefix {
		get { return instance.GetFormattedPrefix(); }
	}
	public static string FormatKey (string rawKey) {
		// With prefix "p1", key "volume" becomes "p1_volume"; an empty prefix leaves the key
		// unchanged.
		if (!SystemHelper.IsNullOrEmpty(prefix)) {
			return string.Format("{0}_{1}", prefix, rawKey);
		}
		return rawKey;
	}
	public static void DeleteAll() {
		PlayerPrefsHelper.DeleteAll();
	}

	protected virtual string GetFormattedPrefix () {
		return string.Empty;
	}
}
#endregion
