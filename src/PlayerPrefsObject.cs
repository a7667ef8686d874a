/*
 * Keeps the game's persisted settings, session data, driving statistics, car choices, credits and
 * rate-prompt state, and exposes each one as a static method that both reads and writes. Every
 * accessor takes an optional value, and calling it with no argument passes null. Each one hands
 * its field on the shared instance from the base class by ref, along with a key and a default, to
 * a PlayerPrefsHelper GetSet call, and returns that call's result. Most keys pass through
 * FormatKey, while version, countryCode and volume use their bare names. The rate prompt differs:
 * its counter is read and written directly through PlayerPrefsHelper under showRateUsCnt, and
 * rateUsDone derives its answer from that same counter.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerPrefsObject : PlayerPrefsObjectBase<PlayerPrefsObject> {
  /// <summary>
  /// Nullable backing fields, one per accessor below, each passed by ref to its PlayerPrefsHelper
  /// call.
  /// </summary>
  protected string _version;
  protected string _countryCode;
  protected float? _volume;
  protected int? _sessions;
  protected DateTime? _lastSession;
  protected DateTime? _currentSession;
  protected bool? _showRateUs;
  protected bool? _enableFog;
  protected bool? _enableShadows;
  protected bool? _enableMipmaps;
  protected bool? _enableFX;

  protected float? _elapsedTime;
  protected float? _totalDistance;
  protected float? _chaseElapsedTime;
  protected float? _distanceInChase;
  protected int? _chaseCount;
  protected int? _numberOfEscapes;
  protected float? _fastestEscape;
  protected float? _longerChaseTime;
  protected int? _steeringMode;
  protected int? _unit;
  protected string _selectedCar;
  protected string _selectedCivilCar;
  protected string _selectedPoliceCar;
  protected int? _policeModeLevel;
  protected int? _credits;
  protected DateTime? _lastShareGift;

  protected int? _rewardedVideoGiftCarCnt;

  public static string version(string value = null) {
    // Trim and ToLower apply to whatever the helper returns, so a value of " GB " comes back as
    // "gb".
    return PlayerPrefsHelper.GetSetStringProperty(ref instance._version, "version", value, string.Empty).Trim().ToLower();
  }

  public static string countryCode(string value = null) {
    return PlayerPrefsHelper.GetSetStringProperty(ref instance._countryCode, "countryCode", value, string.Empty).Trim().ToLower();
  }

  public static float volume(float? value = null) {
    // Defaults to 1.0 when nothing is stored, unlike the statistics below, which default to 0.
    return PlayerPrefsHelper.GetSetFloatProperty(ref instance._volume, "volume", value, 1.0f);
  }

  public static int sessions(int? value = null) {
    return PlayerPrefsHelper.GetSetIntProperty(ref instance._sessions, FormatKey("sessions"), value, 0);
  }

  public static DateTime lastSession(DateTime? value = null) {
    return PlayerPrefsHelper.GetSetDateTimeProperty(ref instance._lastSession, FormatKey("lastSession"), value, SystemHelper.minDateTime);
  }

  public static DateTime currentSession(DateTime? value = null) {
    return PlayerPrefsHelper.GetSetDateTimeProperty(ref instance._currentSession, FormatKey("currentSession"), value, SystemHelper.minDateTime);
  }

  /// <summary>
  /// Retuns true every np sessions to show/keep 'rate us' view.
  /// </summary>
  /// <returns>True if it's time to show 'rate us'.</returns>
  /// <param name="frequency">Frequency of sessions to return true.</param>
  public static bool showRateUs(int frequency = 10, bool? isDone = null) {
    // With no isDone, each call advances the stored counter by one and wraps it back to 1 once it
    // passes frequency, so only every frequency-th call returns true. With frequency 10 and a
    // fresh counter of 0, calls 1 to 9 store 1 to 9 and return false, call 10 stores 10 and
    // returns true, and call 11 goes from 11 back to 1. Frequency 1 returns true on every call,
    // and frequency 0 or less never does.
    if (isDone == null || !isDone.HasValue) {
      int cnt = PlayerPrefsHelper.GetInt(FormatKey("showRateUsCnt"), 0);

      // A negative counter marks the rating as done and keeps returning false, without writing,
      // until isDone false resets it.
      if (cnt < 0) {
        return false;
      } 

      cnt++;

      if (cnt > frequency) {
        cnt = 1;
      }

      PlayerPrefsHelper.SetInt(FormatKey("showRateUsCnt"), cnt);

      return cnt == frequency;
    } else if (isDone.Value) {
      PlayerPrefsHelper.SetInt(FormatKey("showRateUsCnt"), -1);

      return false;
    } else if (!isDone.Value) {
      // Marking not done restarts the cycle at 1, so with frequency 10 the next true comes nine
      // counting calls later.
      PlayerPrefsHelper.SetInt(FormatKey("showRateUsCnt"), 1);

      return false;
    } else {
      return false;
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether user was done rating.
  /// </summary>
  /// <returns>True if user was done with rating.</returns>
  /// <param name="value">New value to set.</param>
  public static bool rateUsDone(bool? value = null) {
    // A supplied value is forwarded to showRateUs, which ignores its frequency argument on the
    // isDone branches, so passing 0 is harmless. The answer is then read back from the counter and
    // is true only when it is negative.
    if (value != null && value.HasValue) {
      showRateUs(0, value.Value);
    }

    int cnt = PlayerPrefsHelper.GetInt(FormatKey("showRateUsCnt"), 0);

    return cnt < 0;
  }

  public static bool enableFog(bool? value = null) {
    return PlayerPrefsHelper.GetSetBoolProperty(ref instance._enableFog, FormatKey("enableFog"), value, true);
  }

  public static bool enableShadows(bool? value = null) {
    return PlayerPrefsHelper.GetSetBoolProperty(ref instance._enableShadows, FormatKey("enableShadows"), value, true);
  }

  public static bool enableMipmaps(bool? value = null) {
    return PlayerPrefsHelper.GetSetBoolProperty(ref instance._enableMipmaps, FormatKey("enableMipmaps"), value, true);
  }

  public static bool enableFX(bool? value = null) {
    return PlayerPrefsHelper.GetSetBoolProperty(ref instance._enableFX, FormatKey("enableFX"), value, true);
  }

  protected override string GetFormattedPrefix() {
    return string.Empty;
  }

  public static float elapsedTime(float? value = null) {
    return PlayerPrefsHelper.GetSetFloatProperty(ref instance._elapsedTime, FormatKey("elapsedTime"), value, 0.0f);
  }

  public static float totalDistance(float? value = null) {
    return PlayerPrefsHelper.GetSetFloatProperty(ref instance._totalDistance, FormatKey("totalDistance"), value, 0.0f);
  }

  public static float chaseElapsedTime(float? value = null) {
    return PlayerPrefsHelper.GetSetFloatProperty(ref instance._chaseElapsedTime, FormatKey("chaseElapsedTime"), value, 0.0f);
  }

  public static float distanceInChase(float? value = null) {
    return PlayerPrefsHelper.GetSetFloatProperty(ref instance._distanceInChase, FormatKey("distanceInChase"), value, 0.0f);
  }

  public static int chaseCount(int? value = null) {
    return PlayerPrefsHelper.GetSetIntProperty(ref instance._chaseCount, FormatKey("chaseCount"), value, 0);
  }

  public static int numberOfEscapes(int? value = null) {
    return PlayerPrefsHelper.GetSetIntProperty(ref instance._numberOfEscapes, FormatKey("numberOfEscapes"), value, 0);
  }

  public static float fastestEscape(float? value = null) {
    // A default of float.MaxValue means any recorded escape time compares as smaller.
    return PlayerPrefsHelper.GetSetFloatProperty(ref instance._fastestEscape, FormatKey("fastestEscape"), value, float.MaxValue);
  }

  public static float longerChaseTime(float? value = null) {
    return PlayerPrefsHelper.GetSetFloatProperty(ref instance._longerChaseTime, FormatKey("longerChaseTime"), value, 0.0f);
  }

  public static VehicleETCInput.SteeringMode steeringMode(VehicleETCInput.SteeringMode? value = null) {
    // The requested mode is clamped to 0..1 before storing, and the helper's result is clamped
    // again on the way out. Casting 3 to SteeringMode therefore stores 1, and a -2 coming back
    // reads as mode 0.
    int? tmpValue = null;
    if (value != null && value.HasValue) {
      tmpValue = Mathf.Clamp((int)value.Value, 0, 1);
    }

    return (VehicleETCInput.SteeringMode) Mathf.Clamp(PlayerPrefsHelper.GetSetIntProperty(ref instance._steeringMode, FormatKey("steeringMode"), tmpValue, 0), 0, 1);
  }

  public static int unit(int? value = null) {
    return PlayerPrefsHelper.GetSetIntProperty(ref instance._unit, FormatKey("unit"), value, 0);
  }

  public static string selectedCar(string value = null) {
    return PlayerPrefsHelper.GetSetStringProperty(ref instance._selectedCar, FormatKey("selectedCar"), value, string.Empty);
  }

  public static string selectedCivilCar(string value = null) {
    return PlayerPrefsHelper.GetSetStringProperty(ref instance._selectedCivilCar, FormatKey("selectedCivilCar"), value, string.Empty);
  }

  public static string selectedPoliceCar(string value = null) {
    return PlayerPrefsHelper.GetSetStringProperty(ref instance._selectedPoliceCar, FormatKey("selectedPoliceCar"), value, string.Empty);
  }

  public static int policeModeLevel(int? value = null) {
    return PlayerPrefsHelper.GetSetIntProperty(ref instance._policeModeLevel, FormatKey("policeModeLevel"), value, 0);
  }

  public static int credits(int? value = null) {
    // Negative amounts are clamped to 0 before storing, so credits(-50) stores 0. With nothing
    // stored, the default comes from GameSettings.startingCredits.
    if (value != null && value.HasValue) {
      value = Mathf.Clamp(value.Value, 0, int.MaxValue);
    }

    return PlayerPrefsHelper.GetSetIntProperty(ref instance._credits, FormatKey("credits"), value, GameSettings.startingCredits);
  }
 
  public static DateTime lastShareGift(DateTime? value = null) {
    return PlayerPrefsHelper.GetSetDateTimeProperty(ref instance._lastShareGift, FormatKey("lastShareGift"), value, SystemHelper.minDateTime);
  }

  public static int rewardedVideoGiftCarCnt(int? value = null) {
    return PlayerPrefsHelper.GetSetIntProperty(ref instance._rewardedVideoGiftCarCnt, FormatKey("rewardedVideoGiftCarCnt"), value, 0);
  }
}
