/*
 * Collects stateless helpers for XML and JsonUtility serialization, clock-style time strings,
 * LayerMask bit tests, a blink toggle, an FPS meter, a delayed-call coroutine, mailto and URL
 * opening, quitting and Google Play links. Blink and Fps keep their state in the caller's ref
 * variables, so they must be called once per frame with the same variables each time.
 */
using UnityEngine;
using System;
using System.Linq.Expressions;
using static SystemHelper;

using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Collections;

public static class CommonHelper {
   
	public static string XMLSerialize<T>( T data ){
		XmlSerializer xmlSerializer = new XmlSerializer( typeof( T ) );
		TextWriter textWriter = new Utf8StringWriter();
		xmlSerializer.Serialize( textWriter, data );
	    return textWriter.ToString();
	}

	public static T XMLDeserialize<T>( string data ){
		XmlSerializer xmlSerializer = new XmlSerializer( typeof( T ) );
		TextReader textReader = new StringReader( data );
		// DTD processing is turned off and no resolver is set, so the reader neither processes
		// document type declarations nor fetches external resources.
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ProhibitDtd = true;
		settings.XmlResolver = null;
		XmlReader xmlReader = XmlReader.Create( textReader, settings );
		return (T)xmlSerializer.Deserialize( xmlReader );
	}

	public static string JSONSerialize<T>( T data ){
		return JsonUtility.ToJson( data );
	}

	public static T JSONDeserialize<T>( string data ){
		return JsonUtility.FromJson<T>( data );
	}
	    
    /// <summary>
    /// This only works when the lambda body is a member access: () =&gt; player.Speed returns
    /// "Speed".
    /// </summary>
    public static string GetPropertyName<T>( Expression<Func<T>> propertyExpression ){
	    return ( propertyExpression.Body as MemberExpression ).Member.Name;
	}
	
    /// <summary>
    /// Days are dropped, so 90061.5 seconds (1 day, 1 h, 1 min, 1.5 s) prints "01:01:01.500".
    /// Negative input returns the dash placeholder.
    /// </summary>
    public static string GetFormattedTimeInHours( float seconds ){
        if ( seconds < 0 ){
            return "--:--:--.---";
        }
        
        var t = TimeSpan.FromSeconds( seconds );             
	    var result = string.Format( "{0:D2}:{1:D2}:{2:D2}.{3:D3}",                    
	                t.Hours, 
	                t.Minutes, 
	                t.Seconds, 
	                t.Milliseconds );
	                
	    return result;
	}
	
	public static string GetFormattedTimeInMinutes( float seconds ){
	    // float.MaxValue also gets the placeholder instead of reaching TimeSpan.FromSeconds, which
	    // throws OverflowException for values that large.
	    if ( seconds < 0 || seconds == float.MaxValue ){
            return "--:--.---";
        }

        var t = TimeSpan.FromSeconds( seconds );             
	    
	    // Hours are dropped: 3725.25 seconds prints "02:05.250".
	    var result = string.Format( "{0:D2}:{1:D2}.{2:D3}",
	                t.Minutes, 
	                t.Seconds, 
	                t.Milliseconds );
	                
	    return result;
	}
	
	public static string GetFormattedTimeInSeconds( float seconds ){
        if ( seconds < 0 ){
            return "---.---";
        }

        var t = TimeSpan.FromSeconds( seconds );             
	    // Minutes are dropped and seconds are not padded, so 75.5 prints "15.500".
	    var result = string.Format( "{0}.{1:D3}",
	                t.Seconds, 
	                t.Milliseconds );
	                
	    return result;
	}


    public static bool BitwiseIsSet( LayerMask bit, LayerMask container ){
        // A container of -1 has every bit set, so the test is skipped and true is returned.
        if ( container == -1 ){
            return true;
        }
        return ( container & bit ) != 0;    
    }        
    
    
    public static bool BitwiseIsUnset( LayerMask bit, LayerMask container ){
        return ! BitwiseIsSet( bit, container );
    }        
        
    
    public static void BitwiseSet( LayerMask bit, ref LayerMask container ){
        if ( container == -1 ){
            return;
        }
        if ( ( container & bit ) != bit ){
            container |= bit;
            
        }
    }
    
    public static void BitwiseUnset( LayerMask bit, ref LayerMask container ){
        // This clears the bits even when container is -1, which turns the all-bits mask into one
        // missing those bits.
        if ( BitwiseIsSet( bit, container ) ){
            container &= ~bit;
            
        }
    }
    
    /// <summary>
    /// Toggles control.enabled whenever Time.time passes the caller-held blinkTime. A blinkTime of
    /// 0 means not yet started and is scheduled on the first call. The period is blinkInterval *
    /// intervalFactor, so 0.5 and 2 toggle once a second. Returns true only on a call that switches
    /// the control on.
    /// </summary>
    public static bool Blink( Behaviour control, float blinkInterval, float intervalFactor, ref float blinkTime ){
        bool change = false;
        if ( blinkTime == 0 ){
            blinkTime = Time.time + ( blinkInterval * intervalFactor );
        }
        if ( Time.time > blinkTime ){
            blinkTime = Time.time + ( blinkInterval * intervalFactor );
            change = true;
        }
        if ( change ){
            control.enabled = !control.enabled;
            return control.enabled;
        }            
        return false;
    }
    
    
    /// <summary>
    /// Used to calculate Frames per second and milliseconds per frame.
    /// </summary>
    public static bool Fps( 
        bool useUnscaledtime,
        float updatingRateTime, 
        ref int framesCount, 
        ref float fpsNextUpdate, 
        ref float lastTime, 
        out float fps, 
        out float ms 
    ){
        // Frames are counted until time reaches fpsNextUpdate, then fps and ms are averaged over
        // the span since lastTime. For example, 30 frames over 0.5 s give fps 60 and ms about
        // 16.7. Calls between updates output zeros and return false.
        var time = useUnscaledtime ? Time.unscaledTime : Time.time;
        framesCount++;
        if ( time >= fpsNextUpdate ){
            fpsNextUpdate = time + updatingRateTime;
            var deltaTime = time - lastTime;
            lastTime = time;
            fps = framesCount / deltaTime;
            ms = deltaTime * 1000/ framesCount;
            framesCount = 0;
            return true;
        }
        fps = 0;
        ms = 0;
        return false;
    }	
    
	/// <summary>
	/// Nothing runs unless this is passed to StartCoroutine. WaitForSeconds uses scaled time, so a
	/// time scale of 0 holds the action back.
	/// </summary>
	public static IEnumerator SetTimeout( Action action, float time ){
		yield return new WaitForSeconds( time );
		action();
	}

	public static void SendEmail( string email, string subject, string body ){
		subject = EscapeURL( subject );
		body = EscapeURL( body );
		Application.OpenURL( "mailto:" + email + "?subject=" + subject + "&body=" + body );
	}

	public static string EscapeURL( string url ){
		return WWW.EscapeURL( url ).Replace( "+", "%20" );
	}

	public static void OpenURL( string url ){
		Application.OpenURL( url );
	}

	public static void Quit(){
		// On Android the current UnityPlayer activity is moved to the background instead of ending
		// the app. Other platforms use Application.Quit.
		if ( Application.platform == RuntimePlatform.Android ){
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
    		jo.Call<bool>("moveTaskToBack", true);			
		}
		else{
			Application.Quit();
		}
	}

	public static Sprite Texture2DToSprite( Texture2D t ){
		return Sprite.Create (t, new Rect( 0, 0, t.width, t.height ), new Vector2(0.5f, 0.5f));
	}

	public static string googlePlayStoreFormatedLink {
		get{ return @"https://play.google.com/store/apps/details?id={0}" ; }
	}

	public static string googlePlayStoreFormatedDeepLink {
		get{ return @"market://details?id={0}"; }
	}

	/// <summary>
	/// Fills the {0} placeholder of the format string above with the app identifier.
	/// </summary>
	public static string googlePlayStoreAppLink {
		get{ return string.Format( googlePlayStoreFormatedLink, AppSettingsHelper.identifier); }
	}

	public static string googlePlayStoreAppDeepLink {
		get{ return string.Format( googlePlayStoreFormatedDeepLink, AppSettingsHelper.identifier); }
	}
  
    
}
