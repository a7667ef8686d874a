// Stand-in for the Unity engine's immediate-mode GUI and Gizmos (UnityEngine): GUI, GUILayout, GUILayoutOption,
// GUISkin, GUIStyle, GUIStyleState, FontStyle, TextAnchor, Gizmos. Plain: nothing is drawn, buttons are never pressed.
namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's GUI types with nothing drawn: GUI.Label, GUILayout.Label and every Gizmos
	/// draw call have empty bodies, and GUILayout.Button always returns false, where Unity returns
	/// true on the frame of a click.
	/// </summary>
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
	}

	public enum TextAnchor
	{
		UpperCenter = 1,
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle()
		{
			normal = new GUIStyleState();
			normal.textColor = Color.black;
		}

		public GUIStyle(GUIStyle other)
		{
			normal = new GUIStyleState();
			normal.textColor = other.normal.textColor;
			alignment = other.alignment;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			wordWrap = other.wordWrap;
		}

		public GUIStyleState normal { get; private set; }
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public bool wordWrap { get; set; }
	}

	public class GUISkin
	{
		readonly GUIStyle labelStyle = new GUIStyle();
		readonly GUIStyle buttonStyle = new GUIStyle();

		public GUIStyle label { get { return labelStyle; } }
		public GUIStyle button { get { return buttonStyle; } }
	}

	public class GUILayoutOption
	{
	}

	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin();

		public static GUISkin skin { get { return defaultSkin; } }

		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class GUILayout
	{
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public static class Gizmos
	{
		static Matrix4x4 currentMatrix = Matrix4x4.identity;

		public static Color color { get; set; } = Color.white;

		public static Matrix4x4 matrix { get { return currentMatrix; } set { currentMatrix = value; } }

		public static void DrawLine(Vector3 from, Vector3 to) { }

		public static void DrawSphere(Vector3 center, float radius) { }

		public static void DrawWireSphere(Vector3 center, float radius) { }

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
