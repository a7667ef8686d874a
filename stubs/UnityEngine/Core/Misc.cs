// Stand-in for the Unity engine's Application, Screen, PlayerPrefs, Debug and script attributes (UnityEngine).
using System;
using System.IO;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gamedata");

		/// <summary>The setter is stand-in only (tests isolate saved data with it).</summary>
		public static string persistentDataPath { get { return dataPath; } set { dataPath = value; } }
		/// <summary>
		/// This stub always reports LinuxPlayer, whereas Unity reports the platform the player is
		/// actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		/// <summary>
		/// This stub only prints the URL to standard output, whereas Unity opens it with the
		/// system's default handler, such as a web browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine(url); }
		public static void Quit() { EngineLoop.Quit(); }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280x720 in this stub, whereas Unity returns the current window or
		/// display resolution.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	// Kept in PlayerPrefs.json under Application.persistentDataPath; saved on each change.
	public static class PlayerPrefs
	{
		static JsonObject prefs;
		static string loadedFrom;

		static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static JsonObject Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != File_)
				{
					loadedFrom = File_;
					prefs = File.Exists(loadedFrom) ? JsonNode.Parse(File.ReadAllText(loadedFrom)) as JsonObject : null;
					prefs = prefs ?? new JsonObject();
				}
				return prefs;
			}
		}

		static void Set(string key, string kind, JsonNode value)
		{
			Prefs[key] = new JsonObject { [kind] = value };
			Save();
		}
		static bool TryGet<T>(string key, string kind, out T value)
		{
			value = default(T);
			if (!(Prefs[key] is JsonObject o) || !o.ContainsKey(kind)) return false;
			value = o[kind].GetValue<T>();
			return true;
		}

		public static void SetInt(string key, int value) { Set(key, "i", JsonValue.Create(value)); }
		public static void SetFloat(string key, float value) { Set(key, "f", JsonValue.Create(value)); }
		public static void SetString(string key, string value) { Set(key, "s", JsonValue.Create(value ?? "")); }
		public static int GetInt(string key, int defaultValue) { return TryGet(key, "i", out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { return TryGet(key, "f", out float v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return TryGet(key, "s", out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(File_, Prefs.ToJsonString());
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
		/// <summary>
		/// This stub does nothing here, whereas Unity pauses play mode in the editor.
		/// </summary>
		public static void Break() { }
	}

	// ---- script attributes ----
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		/// <summary>
		/// These attribute constructors discard their arguments, whereas Unity keeps them in public
		/// fields such as header, height, min, max and tooltip.
		/// </summary>
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
		public SpaceAttribute(float height) { }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public class TooltipAttribute : PropertyAttribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
