/*
 * Extension methods for GameObject, Component, Bounds and Collider: combined renderer bounds,
 * frustum culling tests, layer-mask membership, prefab detection, name cleanup, LOD pruning,
 * world/local conversions, get-or-add components and activation that skips unchanged states. Each
 * method acts only on the objects passed in and keeps no shared state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using System.Xml.Serialization;

public static class GameObjectHelper
{
    public static Bounds ComputeBounds( this GameObject go )
    {            
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();            
        // Seeding with a zero-size box at the average renderer centre, rather than at the origin,
        // keeps the world origin out of the result. The average lies inside the final box, so it
        // never widens it.
        Vector3 center = Vector3.zero;            
        foreach( var current in renderers )
        {
            center += current.bounds.center;
        }                 
        
        center /= renderers.Length;            

        Bounds bounds = new Bounds( center, Vector3.zero );            
        foreach( var current in renderers )
        {
            bounds.Encapsulate( current.bounds );
        }             

        return bounds;
    }

    public static bool IsNotCulled ( this Bounds bounds, Camera camera )
    {
        return !IsCulled ( bounds, camera );
    }

    public static bool IsCulled ( this Bounds bounds, Camera camera )
    {
        // The frustum planes are recomputed from the camera on every call. TestPlanesAABB is true
        // when the box is inside or crosses the frustum, so only boxes wholly outside count as
        // culled.
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        
        if(GeometryUtility.TestPlanesAABB(planes, bounds))
        {
            return false;
        }
        
        return true;
        
    }

    public static bool IsNotCulled ( this Collider collider, Camera camera )
    {
        return IsNotCulled( collider.bounds, camera );
    }

    public static bool IsCulled ( this Collider collider, Camera camera )
    {
        return IsCulled( collider.bounds, camera );
    }
    
    public static bool NotInMask( 
        this GameObject go, 
        params string[] layerNames
     ){
        return ! go.InMask( layerNames );
    }

    public static bool NotInMask( 
        this GameObject go, 
        LayerMask mask  
     ){
        
        return ! go.InMask( mask );
    }
    
    public static bool InMask( 
        this GameObject go, 
        params string[] layerNames
     ){
        
        // Turns the layer index into a single bit, so layer 8 tests bit 256, and checks that bit
        // against the mask built from the names.
        return ( LayerMask.GetMask( layerNames ) & ( 1 << go.layer ) ) != 0;
    }
    
    public static bool InMask( 
        this GameObject go, 
        LayerMask mask  
     ){
        
        return ( mask & ( 1 << go.layer ) ) != 0;
    }    

	public static RectTransform rectTransform( this Component t )
	{
		return t.GetComponent<RectTransform>();
	}	

	public static bool IsPrefab( this GameObject go )
	{
		// Objects outside any loaded scene, such as prefab assets, report an empty scene name.
		return string.IsNullOrEmpty( go.scene.name );
	}

	public static bool IsPrefab( this Component c )
	{
		return string.IsNullOrEmpty( c.gameObject.scene.name );
	}

	public static void RemoveCloneInName( this Component c )
	{
		// Removes the "(Clone)" that Instantiate appends, so "Enemy(Clone)" becomes "Enemy".
		// Setting a component's name renames its GameObject.
		c.name = c.name.Replace ( "(Clone)", string.Empty ).Trim();
	}

    /// <summary>
    /// indexLODs picks which existing levels stay, and each kept level gets the height at the same
    /// position in screenRelativeTransitionHeights. With indexLODs {0, 2} and heights {0.6, 0.1},
    /// level 0 gets 0.6, level 2 gets 0.1, level 1 is removed, and the group keeps two levels in
    /// their original order.
    /// </summary>
    public static void SetLODs( UnityEngine.LODGroup lodGroup, int [] indexLODs, float[] screenRelativeTransitionHeights ){

        var lods = lodGroup.GetLODs();
        var lods_to_set = new List<LOD>();

        for ( int g = 0; g < lods.Length; g++ )
        {
            var indexLOD = Array.IndexOf( indexLODs, g );

            if ( indexLOD > -1 )
            {
                lods[ g ].screenRelativeTransitionHeight = screenRelativeTransitionHeights[indexLOD];
                lods_to_set.Add( lods[ g ] );
            }

            for ( int r = 0; r < lods[ g ].renderers.Length; r++ )
            {
                // Renderers of kept levels are enabled and those of dropped levels are disabled,
                // whatever state they were in before.
                lods[ g ].renderers[ r ].enabled = indexLOD > -1;

            }
        }

        lodGroup.SetLODs( lods_to_set.ToArray() );
    }

	public static T AddOrGetComponent<T>(this GameObject go) where T : Component
	{
		var t = go.GetComponent<T>();

		if( t == null )
		{
			t = go.AddComponent<T>();
		}

		return t;
	}

	public static Vector3 ToWorldPosition( this Component c, Vector3 v )
	{
		return c.transform.TransformPoint( v );
	}

	public static Vector3 ToLocalPosition( this Component c, Vector3 v )
	{
		return c.transform.InverseTransformPoint( v );
	}

	public static Vector3 ToWorldDirection( this Component c, Vector3 v )
	{
		return c.transform.TransformDirection( v );
	}

	public static Vector3 ToLocalDirection( this Component c, Vector3 v )
	{
		return c.transform.InverseTransformDirection( v );
	}

	public static void Activate( this Component c, bool value )
	{
		// SetActive is called only when activeSelf differs, so repeating the same value does
		// nothing.
		if( c.gameObject.activeSelf != value )
		{
			c.gameObject.SetActive( value );
		}
	}

	public static void Activate( this GameObject go, bool value )
	{
		if( go.activeSelf != value )
		{
			go.SetActive( value );
		}
	}
}
