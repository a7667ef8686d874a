// Stand-in for the Google Analytics V4 plug-in's GoogleAnalyticsV4 component: sends nothing, prints
// what it is asked to log.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string productName;
	public string bundleIdentifier;
	public string bundleVersion;

	/// <summary>
	/// Each method here only prints to the console, where the plug-in sends the hit to Google
	/// Analytics.
	/// </summary>
	public void StartSession ()
	{
		Console.WriteLine("GoogleAnalyticsV4 StartSession: {0} {1} {2}", productName, bundleIdentifier, bundleVersion);
	}

	public void StopSession ()
	{
		Console.WriteLine("GoogleAnalyticsV4 StopSession");
	}

	public void LogScreen (string title)
	{
		Console.WriteLine("GoogleAnalyticsV4 LogScreen: {0}", title);
	}

	public void LogEvent (string eventCategory, string eventAction, string eventLabel, long value)
	{
		Console.WriteLine("GoogleAnalyticsV4 LogEvent: {0} / {1} / {2} / {3}", eventCategory, eventAction, eventLabel, value);
	}

	public void LogTransaction (string transID, string affiliation, double revenue, double tax, double shipping)
	{
		Console.WriteLine("GoogleAnalyticsV4 LogTransaction: {0} / {1} / {2} / {3} / {4}", transID, affiliation, revenue, tax, shipping);
	}

	public void LogItem (string transID, string name, string sku, string category, double price, long quantity)
	{
		Console.WriteLine("GoogleAnalyticsV4 LogItem: {0} / {1} / {2} / {3} / {4} x {5}", transID, name, sku, category, price, quantity);
	}
}
