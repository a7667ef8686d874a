/*
 * General helpers: an Android device id lookup, enum value listing, and string extensions. It also
 * defines a DateTime range whose lower bound doubles as the epoch for timestamp conversion and
 * whose bounds drive clamping. A nested StringWriter subclass reports UTF-8 as its encoding.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public static class SystemHelper
{
    public static string deviceId
    {
        get
        {
            // AndroidJavaObject needs the Android player, so this getter only works there.
            AndroidJavaObject clsPhone = new AndroidJavaObject("android.telephony.TelephonyManager");
            return clsPhone.Call<string>("getDeviceId");
        }
    }

    /// <summary>
    /// T must be an enum type, or Enum.GetValues throws ArgumentException.
    /// </summary>
    public static T[] GetValues<T>()
    {
        return Enum.GetValues(typeof(T)).Cast<T>().ToArray();
    }

    /// <summary>
    /// The endings are appended after maxLength characters, so the result can be longer than
    /// maxLength: ("abcdef", 3) gives "abc...".
    /// </summary>
    public static string Truncate(this string value, int maxLength, string endings = "...")
    {
        if (string.IsNullOrEmpty(value))
            return value;
        return value.Length <= maxLength ? value : value.Substring(0, maxLength) + endings;
    }

    public static bool IsNullOrEmpty(this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    /// <summary>
    /// Replaces only space characters; tabs and other whitespace stay.
    /// </summary>
    public static string RemoveBlanks(this string value, string separator = "_")
    {
        if (string.IsNullOrEmpty(value))
            return value;
        return value.Replace(" ", separator);
    }

    /// <summary>
    /// The stamp is read as milliseconds after minDateTime, so 1500 gives one and a half seconds
    /// past it; a stamp in seconds must be multiplied by 1000 first.
    /// </summary>
    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        DateTime dtDateTime = minDateTime;
        dtDateTime = dtDateTime.AddMilliseconds(unixTimeStamp);
        return dtDateTime;
    }

    private static DateTime _minDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
    public static DateTime minDateTime
    {
        get { return _minDateTime; }
    }
    private static DateTime _maxDateTime = new DateTime(2050, 1, 1, 0, 0, 0, 0);
    public static DateTime maxDateTime
    {
        get { return _maxDateTime; }
    }

    public static DateTime Clamp(DateTime value)
    {
        return Clamp(value, minDateTime, maxDateTime);
    }

    /// <summary>
    /// Bounds are inclusive; a value equal to min or max is returned as is.
    /// </summary>
    public static DateTime Clamp(DateTime value, DateTime min, DateTime max)
    {
        if (value < min)
        {
            value = min;
        }
        else if (value > max)
        {
            value = max;
        }

        return value;
    }

    /// <summary>
    /// StringWriter reports UTF-16 by default; overriding Encoding makes consumers such as
    /// XmlSerializer write a UTF-8 declaration while the text still goes to a string.
    /// </summary>
    public class Utf8StringWriter : StringWriter
    {
        public Utf8StringWriter(StringBuilder sb) : base(sb)
        {
        }

        public Utf8StringWriter()
        {
        }

        public override Encoding Encoding { get { return Encoding.UTF8; } }
    }
}
