using UnityEngine;

public class GizmosHelper {

    public GizmosHelper ()
    {
    }

    #region private
    
    private static void GetGizmosColor ()
    {
    }

    private static Quaternion RotateTo ( Vector3 direction)
    {
        return Quaternion.FromToRotation( Vector3.forward, direction );
    }
    
    #endregion

    public static void DrawArrow ( Vector3 start, Vector3 direction, float length, float capSize)
    {
        Vector3 end;
        end = start + ( direction * length );
        Gizmos.DrawLine (start, end);
        DrawArrowCap ( end - ( direction * 0.5f ), direction, capSize);
    }

    public static void DrawArrowCap ( Vector3 position, Vector3 direction, float capSize)
    {
    }
    
    public static void DrawCircle ( Vector3 center, Vector3 normal, float radius)
    {
    }

    public static void DrawCircle ( Vector3 center, float radius)
    {
        DrawCircle ( center, Vector3.up, radius );
    }

    public static void DrawLabel ( Vector3 position, string text )
    {
    #if UNITY_EDITOR       
        UnityEditor.Handles.Label( position, text );
    #endif
    }

    public static void DrawLine ( Vector3 start, Vector3 end )
    {
        Gizmos.DrawLine( start, end );
    }

    public static void DrawCircleWithCenterLine ( Vector3 center, float radius, float lineHeight )
    {
        DrawCircle( center, Vector3.up, radius );
        DrawLine( center, center + ( Vector3.up * lineHeight ) );
    }

    public static void DrawArc( Vector3 center, Vector3 normal, Vector3 from, float angle, float radius, bool wire ){

    }

    public static void DrawArc( Vector3 center, Vector3 from, float angle, float radius, bool wire = true ){
        DrawArc( center, Vector3.up, from, angle, radius, wire );
    }
}
