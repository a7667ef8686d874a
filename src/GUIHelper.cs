/*
 * Draws immediate-mode GUI using three styles that are built lazily from GUI.skin and cached in
 * static fields. GUI.skin is only usable during OnGUI, so the first call to any of these methods
 * must come from OnGUI. The colour overloads copy the cached style before changing its text
 * colour, so the cached styles keep their defaults.
 */
using UnityEngine;

public class GUIHelper {

    static GUIStyle _tooltipStyle;
    static GUIStyle _labelStyle;
    static GUIStyle _buttonStyle;

    public GUIHelper ()
    {
        
    }

    public static GUIStyle GetLabelDefaultStyle()
    {
        // The style is created once and the same instance is handed out afterwards, so any change
        // a caller makes to it affects every later caller.
        if( null == _labelStyle )
        {
            _labelStyle = new GUIStyle( GUI.skin.label );
            _labelStyle.fontSize = 14;
            _labelStyle.normal.textColor = Color.red;
            _labelStyle.wordWrap = false;
            _labelStyle.fontStyle = FontStyle.Bold;
        }
        return _labelStyle;
    }

    public static GUIStyle GetButtonDefaultStyle()
    {
        if( null == _buttonStyle )
        {
            _buttonStyle = new GUIStyle( GUI.skin.button );
            _buttonStyle.fontSize = 10;
            _buttonStyle.normal.textColor = Color.white;
            _buttonStyle.wordWrap = false;
            _buttonStyle.fontStyle = FontStyle.Bold;
        }
        return _buttonStyle;
    }
    public static GUIStyle GetTooltipDefaultStyle()
    {
        if( null == _tooltipStyle )
        {
            _tooltipStyle = new GUIStyle( GUI.skin.label );
            _tooltipStyle.fontSize = 10;
            _tooltipStyle.normal.textColor = Color.red;
            _tooltipStyle.wordWrap = false;
            _tooltipStyle.alignment = TextAnchor.UpperCenter;
            _tooltipStyle.fontStyle = FontStyle.Normal;
        }
        return _tooltipStyle;
    }    

    public static void Label ( string content )
    {
        GUILayout.Label (content, GetLabelDefaultStyle() );
    }

    public static void Label ( string content, Color color)
    {
        GUIStyle style = new GUIStyle( GetLabelDefaultStyle() );
        style.normal.textColor = color;
        GUILayout.Label ( content, style );
    }

    public static void Tooltip ( Vector3 position, string format, params object[] args)
    {
        position = Camera.main.WorldToScreenPoint( position );
        // Screen points count y upward from the bottom, while GUI rects count downward from the
        // top, hence Screen.height - y. The rect is a full screen wide and centred on x. With
        // UpperCenter alignment, this centres the text horizontally on the point with its top edge
        // at the point.
        Rect rect = new Rect(position.x - Screen.width/2, Screen.height - position.y,Screen.width,Screen.height);
        GUI.Label( rect, string.Format( format, args ), GetTooltipDefaultStyle() );
    }

    public static void Tooltip ( Vector3 position, Color color, string format, params object[] args)
    {
        position = Camera.main.WorldToScreenPoint( position );
        Rect rect = new Rect(position.x - Screen.width/2, Screen.height - position.y,Screen.width,Screen.height);
        GUIStyle style = new GUIStyle( GetTooltipDefaultStyle() );
        style.normal.textColor = color;
        
        GUI.Label( rect, string.Format( format, args ), style );
    }

    public static bool Button( string content )
    {
        // Uses a fixed layout size of 150 by 50 and returns true on the frame the button is
        // clicked.
        return GUILayout.Button ( content, GetButtonDefaultStyle(), GUILayout.Width( 150 ),GUILayout.Height( 50 ) );
    }
}
