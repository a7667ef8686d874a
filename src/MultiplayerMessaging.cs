/*
 * Keeps Firebase topic subscriptions in step with the Photon best region stored in PlayerPrefs.
 * Update must be called repeatedly: the first call initializes, and later calls resubscribe only
 * when the stored region changes. Each change unsubscribes every other region's topic and
 * subscribes the current one, except for none.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using ExitGames.Client.Photon;

using HashTable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Firebase.Analytics;

public static class MultiplayerMessaging
{
	private static string topicFormat = string.Empty;

	public static CloudRegionCode currentRegion = CloudRegionCode.none;
    private static string[] regions;

    static MultiplayerMessaging(){
        // {0} is passed as an argument so the result still holds a {0} placeholder for the region;
        // dots in the identifier become underscores.
        topicFormat = string.Format("/{0}/multiplayer/cloud_regions/{1}", AppSettingsHelper.identifier.Replace(".", "_"), "{0}");
        regions = Enum.GetNames(typeof(CloudRegionCode));
        allowNotifications = true;
    }

    /////////////////////////////////////////////////////////////////////////////////
    // PROPERTIES
    /////////////////////////////////////////////////////////////////////////////////
    #region Properties

    public static bool allowNotifications { get; private set; }

    public static bool initialized { get; private set; }

    #endregion

    /////////////////////////////////////////////////////////////////////////////////
    // METHODS
    /////////////////////////////////////////////////////////////////////////////////
    #region Methods

    public static void Initialize()
    {
		if (initialized) {  
			return;  
		}

        SetCurrentRegion();
		SetTopic();

        initialized = true;
    }
	
	public static void Update () {

		if(!initialized){
			Initialize();
			return;
		}

		if(SetCurrentRegion())
			SetTopic();
	}

	static void SetTopic(){
		if(allowNotifications) {
			// Other regions are unsubscribed first, the current one excluded, then the current
			// region is subscribed.
			UnsubscribeRegions(currentRegion.ToString());
			SubscribeRegion(currentRegion.ToString());
		}
		else
			UnsubscribeRegions();
	}

	static bool SetCurrentRegion(){
		string region = PlayerPrefs.GetString("PUNCloudBestRegion", CloudRegionCode.none.ToString());
		if(SystemHelper.IsNullOrEmpty(region))
			region = CloudRegionCode.none.ToString();
		// Returning false when unchanged lets Update skip resubscribing.
		if (region.Equals(currentRegion.ToString(), StringComparison.Ordinal))
			return false;
		// The name's index is cast straight to the enum, which matches only while its values run
		// 0, 1, 2 with no gaps; unknown names fall back to none.
		int regionInt = regions.ToList().FindIndex(r => r.Equals(region, StringComparison.Ordinal));
        if(regionInt > -1)
            currentRegion = (CloudRegionCode) regionInt;
        else
			currentRegion = CloudRegionCode.none;
		return true;
	}

	public static void SubscribeRegion(string region){
		// none has no topic, so it is never subscribed.
		if (region.Equals(CloudRegionCode.none.ToString(), StringComparison.OrdinalIgnoreCase))
		  return;
		string topic = string.Format(topicFormat, region);
		FirebaseManager.SubscribeToTopic(topic);
	}

	public static void UnsubscribeRegions(string excludeRegion = null){
		for(int i = 0; i < regions.Length; i++){
			if (regions[i].Equals(CloudRegionCode.none.ToString(), StringComparison.OrdinalIgnoreCase))
				continue; //Skip string without region
			if (excludeRegion == null || !regions[i].Equals(excludeRegion, StringComparison.OrdinalIgnoreCase)){
				string topic = string.Format(topicFormat, regions[i]);
				FirebaseManager.UnsubscribeToTopic(topic);
			}
		}
	}
    #endregion
}
