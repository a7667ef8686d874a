/*
 * Wraps Unity PlayerPrefs with typed getters and setters. While enableEncryptionMode is on, which
 * the static constructor sets, these pass both key and value through SecurityHelper and store
 * every value as a string. Objects go through CommonHelper JSON serialisation, and dates go
 * through a fixed text format. The GetSet*Property methods keep a nullable field as a
 * read-through, write-through cache of one entry. Because the stored key itself is transformed,
 * entries written in one mode are not found when reading or deleting in the other.
 */
using System;
using UnityEngine;

public static class PlayerPrefsHelper
{
    /// <summary>
    /// Sortable text form with millisecond precision and no time zone marker; SetDateTime writes it
    /// and GetDateTime parses it back.
    /// </summary>
    private const string UTC_FORMAT = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff";

    static PlayerPrefsHelper()
    {
        enableEncryptionMode = true;
    }

    /// <summary>
    /// Every call reads this flag, so changing it switches which keys and formats later calls
    /// touch; it is not stored per entry.
    /// </summary>
    public static bool enableEncryptionMode { get; set; }

    /// <summary>
    /// Serialises value to JSON first, then optionally transforms the key and the JSON text;
    /// GetObject undoes these steps in reverse order.
    /// </summary>
    public static void SetObject<T>(string key, T value)
    {
    	string encriptedObj = CommonHelper.JSONSerialize(value);

        if (enableEncryptionMode)
        {
            key = SecurityHelper.Encrypt(key);
            encriptedObj = SecurityHelper.Encrypt(encriptedObj);
        }

        PlayerPrefs.SetString(key, encriptedObj);
    }

    public static void SetString(string key, string value)
    {
        if (enableEncryptionMode)
        {
            key = SecurityHelper.Encrypt(key);
            value = SecurityHelper.Encrypt(value);
        }

        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// In encrypted mode the float is kept as a transformed string rather than a native float
    /// entry, so GetFloat must run in the same mode.
    /// </summary>
    public static void SetFloat(string key, float value)
    {
        if (enableEncryptionMode)
        {
            key = SecurityHelper.Encrypt(key);
            string encriptedObj = SecurityHelper.Encrypt(value);
            PlayerPrefs.SetString(key, encriptedObj);
        }
        else
        {
            PlayerPrefs.SetFloat(key, value);
        }
    }

    public static void SetInt(string key, int value)
    {
        if (enableEncryptionMode)
        {
            key = SecurityHelper.Encrypt(key);
            string encriptedObj = SecurityHelper.Encrypt(value);
            PlayerPrefs.SetString(key, encriptedObj);
        }
        else
        {
            PlayerPrefs.SetInt(key, value);
        }
    }

    /// <summary>
    /// Bools are kept as 1 or 0, through the int transform in encrypted mode or as a native int
    /// entry otherwise.
    /// </summary>
    public static void SetBool(string key, bool value)
    {
        if (enableEncryptionMode)
        {
            key = SecurityHelper.Encrypt(key);
            string encriptedObj = SecurityHelper.Encrypt(value == true ? 1 : 0);
            PlayerPrefs.SetString(key, encriptedObj);
        }
        else
        {
            PlayerPrefs.SetInt(key, value == true ? 1 : 0);
        }
    }

    /// <summary>
    /// Only the formatted text is stored, so ticks below a millisecond and the DateTime kind are
    /// not kept.
    /// </summary>
    public static void SetDateTime(string key, DateTime value)
    {
        string dateText = value.ToString(UTC_FORMAT);
        SetString(key, dateText);
    }

    public static T GetObject<T>(string key)
    {
    	return GetObject(key, default(T));
    }

    /// <summary>
    /// Falls back to defaulValue when the key is missing or the stored text is empty.
    /// </summary>
    public static T GetObject<T>(string key, T defaulValue)
    {
        T obj = defaulValue;
        string encriptedObj = string.Empty;

        if (enableEncryptionMode)
        {
            key = SecurityHelper.Encrypt(key);
            
            if (PlayerPrefs.HasKey(key))
            {
                encriptedObj = SecurityHelper.Decrypt(PlayerPrefs.GetString(key));
            }
        }
        else
        {
            if (PlayerPrefs.HasKey(key))
            {
                encriptedObj = PlayerPrefs.GetString(key);
            }
        }

        // An empty stored string is treated like a missing key rather than passed to the JSON
        // deserialiser.
        if (!string.IsNullOrEmpty(encriptedObj))
        {
            obj = CommonHelper.JSONDeserialize<T>(encriptedObj);
        }   

        return obj;
    }

    /// <summary>
    /// In encrypted mode, a key that exists returns its decoded text even when that text is empty;
    /// only a missing key yields defaultValue.
    /// </summary>
    public static string GetString(string key, string defaultValue)
    {
        if (enableEncryptionMode)
        {
            key = SecurityHelper.Encrypt(key);
            string valueEncripted = defaultValue;
            
            if (PlayerPrefs.HasKey(key))
            {
                valueEncripted = SecurityHelper.Decrypt(PlayerPrefs.GetString(key)); 
                return valueEncripted;   
            }
            
            return defaultValue;
        }
        else
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }
    }

    /// <summary>
    /// A stored string that does not parse as a float comes back as 0 from FloatDecrypt, not as
    /// defaultValue.
    /// </summary>
    public static float GetFloat(string key, float defaultValue)
    {
        if (enableEncryptionMode)
        {            
            key = SecurityHelper.Encrypt(key);

            if (PlayerPrefs.HasKey(key))
            {
                string encriptedObj = PlayerPrefs.GetString(key);
                return SecurityHelper.FloatDecrypt(encriptedObj);
            }

            return defaultValue;
        }
        else
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }        
    }

    public static int GetInt(string key, int defaultValue)
    {
        if (enableEncryptionMode)
        {            
            key = SecurityHelper.Encrypt(key);

            if (PlayerPrefs.HasKey(key))
            {
                string encriptedObj = PlayerPrefs.GetString(key);
                return SecurityHelper.IntDecrypt(encriptedObj);
            }

            return defaultValue;
        }
        else
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }
    }

    /// <summary>
    /// Any decoded number other than 1 reads as false, including a parse failure that yields 0.
    /// </summary>
    public static bool GetBool(string key, bool defaultValue)
    {        
        if (enableEncryptionMode)
        {               
            key = SecurityHelper.Encrypt(key);

            if (PlayerPrefs.HasKey(key))
            {
                string encriptedObj = PlayerPrefs.GetString(key);
                return SecurityHelper.IntDecrypt(encriptedObj) == 1;
            }

            return defaultValue;
        }
        else
        {
            return PlayerPrefs.GetInt(key, (defaultValue == true ? 1 : 0)) == 1;
        }
    }

    public static DateTime GetDateTime(string key, DateTime defaultValue)
    {                    
        string dateStr = string.Empty;
        // The default is formatted and parsed through the same path as stored text, so a missing
        // key returns defaultValue cut to millisecond precision.
        dateStr = GetString(key, defaultValue.ToString(UTC_FORMAT));

        DateTime date;
        bool parsed = DateTime.TryParse(dateStr, out date);
        if (parsed)
            return date;
        // Reached when the text is not a date that DateTime.TryParse accepts; the error is logged
        // and defaultValue is returned unchanged.
        Debugger.LogError("GetDateTime parse error :: {0}", dateStr);
        return defaultValue;
    }      

    /// <summary>
    /// Clears every PlayerPrefs entry, including ones not written through this class.
    /// </summary>
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// The key is transformed the same way as on write, so deletion must run in the mode the entry
    /// was written in.
    /// </summary>
    public static void Delete(string key)
    {
        if (enableEncryptionMode)
        {
            key = SecurityHelper.Encrypt(key);
        }

        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// Lazy cached property: with value null, it loads the stored float into local on the first
    /// call only and then returns local. With a value, it writes the value through and caches it.
    /// Example: local null, key missing and value null give 0, and later reads skip PlayerPrefs; a
    /// call with 2.5 stores and returns 2.5.
    /// </summary>
    public static float GetSetFloatProperty(ref float? local, string playerPrefKey, float? value, float defaultValue = 0f)
    {
        if (value == null)
        {
            if (local == null)
            {
                local = GetFloat(playerPrefKey, defaultValue);
            }
        }
        else
        {
            if (value == null)
            {
                value = defaultValue;
            }

            SetFloat(playerPrefKey, value.Value);
            local = value;
        }

        return local.Value;        
    }

    /// <summary>
    /// Same caching rules as GetSetFloatProperty, applied to ints.
    /// </summary>
    public static int GetSetIntProperty(ref int? local, string playerPrefKey, int? value, int defaultValue = 0)
    {
        if (value == null)
        {
            if (local == null)
            {
                local = GetInt(playerPrefKey, defaultValue);
            }
        }
        else
        {
            if (value == null)
            {
                value = defaultValue;
            }

            SetInt(playerPrefKey, value.Value);
            local = value;
        }

        return local.Value;        
    }

    /// <summary>
    /// Same caching rules, but a missing entry defaults to true.
    /// </summary>
    public static bool GetSetBoolProperty(ref bool? local, string playerPrefKey, bool? value, bool defaultValue = true)
    {
        if (value == null)
        {
            if (local == null)
            {
                local = GetBool(playerPrefKey, defaultValue);
            }
        }
        else
        {
            if (value == null)
            {
                value = defaultValue;
            }

            SetBool(playerPrefKey, value.Value);
            local = value;
        }

        return local.Value;
    }

    /// <summary>
    /// Because null means read, this cannot store a null string.
    /// </summary>
    public static string GetSetStringProperty(ref string local, string playerPrefKey, string value, string defaultValue = "")
    {
        if (value == null)
        {
            if (local == null)
            {
                local = GetString(playerPrefKey, defaultValue);
            }
        }
        else
        {
            if (value == null)
            {
                value = defaultValue;
            }

            SetString(playerPrefKey, value);
            local = value;
        }

        return local;
    }

    /// <summary>
    /// The default becomes minDateTime when none is given and is otherwise clamped into the
    /// SystemHelper date range; the value being written is not clamped.
    /// </summary>
    public static DateTime GetSetDateTimeProperty(
        ref DateTime? local,
        string playerPrefKey,
        DateTime? value,
        DateTime? defaultValue = null)
    {
        if (defaultValue == null)
        {
            defaultValue = SystemHelper.minDateTime;
        }
        else
        {
            defaultValue = SystemHelper.Clamp(defaultValue.Value);
        }

        if (value == null)
        {
            if (local == null)
            {
                local = GetDateTime(playerPrefKey, defaultValue.Value);
            }
        }
        else
        {
            if (value == null)
            {
                value = defaultValue;
            }

            SetDateTime(playerPrefKey, value.Value);
            local = value;
        }

        return local.Value;
    }
}
