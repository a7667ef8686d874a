// Stand-in for the Unity engine's platform types (UnityEngine): RuntimePlatform, AndroidJavaObject, AndroidJavaClass, WWW.
// Not on Android here: Java calls answer default values.
using System.Net;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11,
		LinuxPlayer = 13,
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public T Call<T>(string methodName, params object[] args) { return default(T); }

		public T GetStatic<T>(string fieldName) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class WWW
	{
		// URL-encodes, spaces as '+'.
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
