/*
 * Provides Unity colour helpers: changing the alpha of a Color, converting between Color32 and a
 * six-digit RGB hex string, and a set of named opaque colours. The hex conversion loses alpha in
 * one direction only, because ColorToHex drops it and HexToColor always sets it to 255.
 */
using System.Globalization;
using UnityEngine;

public static class ColorHelper
{
	/// <summary>
	/// Returns a new Color with the same RGB channels and the given alpha. The caller's Color is a
	/// struct copy and stays unchanged.
	/// </summary>
	public static Color SetAlpha ( Color c, float a )
	{
		return new Color( c.r, c.g, c.b, a );
	}

	/// <summary>
	/// Writes r, g and b as two upper-case hex digits each, with no leading '#'. For example, (255,
	/// 128, 0, any alpha) becomes "FF8000".
	/// </summary>
	public static string ColorToHex ( Color32 color )
	{
		string hex = color.r.ToString( "X2" ) + color.g.ToString( "X2" ) + color.b.ToString( "X2" );
		return hex;
	}

	/// <summary>
	/// Reads the first six characters as r, g and b pairs, so "FF8000" gives (255, 128, 0). A
	/// leading '#' would shift every pair, and a string shorter than six characters makes Substring
	/// throw.
	/// </summary>
	public static Color HexToColor ( string hex )
	{
		byte r = byte.Parse( hex.Substring( 0, 2 ), NumberStyles.HexNumber );
		byte g = byte.Parse( hex.Substring( 2, 2 ), NumberStyles.HexNumber );
		byte b = byte.Parse( hex.Substring( 4, 2 ), NumberStyles.HexNumber );

		// Color32 converts implicitly to Color, which maps each byte from 0–255 onto 0–1.
		return new Color32( r, g, b, 255 );
	}

	/// <summary>
	/// Each named colour below is built fresh on every get as an opaque Color32 and converted to
	/// Color.
	/// </summary>
	public static Color orange
	{
		get{ return new Color32( 255, 165, 0, 255 );}
	}

	public static Color darkorange
	{
		get{ return new Color32( 255, 140, 0, 255 );}
	}

	public static Color purple
	{
		get{ return new Color32( 128, 0, 128, 255 );}
	}

	public static Color violet
	{
		get{ return new Color32( 238, 130, 238, 255 );}
	}

	public static Color olive
	{
		get{ return new Color32( 128, 128, 0, 255 );}
	}

	public static Color lightyellow
	{
		get{ return new Color32( 255, 255, 224, 255 );}
	}

	public static Color beige
	{
		get{ return new Color32( 245, 245, 220, 255 );}
	}

	public static Color salmon
	{
		get{ return new Color32( 250, 128, 114, 255 );}
	}

	public static Color brown
	{
		get{ return new Color32( 165, 42, 42, 255 );}
	}

	public static Color slategrey
	{
		get{ return new Color32( 112, 128, 144, 255 );}
	}

	public static Color pink
	{
		get{ return new Color32( 255, 192, 203, 255 );}
	}

	public static Color gold
	{
		get{ return new Color32( 255, 215, 0, 255 );}
	}

	public static Color darkseagreen
	{
		get{ return new Color32( 143, 188, 143, 255 );}
	}

	public static Color turquoise
	{
		get{ return new Color32( 64, 224, 208, 255 );}
	}

	public static Color lavender
	{
		get{ return new Color32( 230, 230, 250, 255 );}
	}

	public static Color lightskyblue
	{
		get{ return new Color32( 135, 206, 250, 255 );}
	}

	public static Color lightsteelblue
	{
		get{ return new Color32( 176, 196, 222, 255 );}
	}

	public static Color steelblue
	{
		get{ return new Color32( 70, 130, 180, 255 );}
	}

	public static Color navy
	{
		get{ return new Color32( 0, 0, 128, 255 );}
	}

	public static Color silver
	{
		get{ return new Color32( 192, 192, 192, 255 );}
	}

	public static Color azure
	{
		get{ return new Color32( 240, 255, 255, 255 );}
	}

	public static Color indigo
	{
		get{ return new Color32( 75, 0, 130, 255 );}
	}
}
