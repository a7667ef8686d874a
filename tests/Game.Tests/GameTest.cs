using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the engine's part for a test: an empty world, saved state in a folder of its own, frames on
/// demand, and scene objects built when a scene loads.
/// </summary>
public abstract class GameTest : IDisposable
{
	UnityAction<Scene, LoadSceneMode> sceneHandler;

	protected GameTest()
	{
		foreach (GameObject go in GameObject.live.ToArray()) UnityEngine.Object.DestroyNow(go);
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		PlayerPrefs.DeleteAll();
		// The language is taken back from the prefs just emptied: English.
		I2.Loc.LocalizationManager.Restart();
		Time.timeScale = 1f;
		// The saved-state object keeps read values in memory; the prefs file was just emptied.
		PlayerPrefsObject.Reset();
		AdManager.disabledAds = false;
		AppConst.projectData = new ProjectData();
		// A scene load the last test left pending finishes, with its handler gone; the test starts in Boot.
		SceneManager.LoadScene("Boot");
		Frames(5);
	}

	public void Dispose()
	{
		if (sceneHandler != null) SceneManager.sceneLoaded -= sceneHandler;
	}

	/// <summary>Builds a scene's objects when the engine loads it (scene files are not written).</summary>
	protected void OnSceneLoaded(UnityAction<Scene, LoadSceneMode> handler)
	{
		sceneHandler = handler;
		SceneManager.sceneLoaded += handler;
	}

	protected static void Frames(int count, float deltaTime = 1f / 30f)
	{
		for (int i = 0; i < count; i++) EngineLoop.Frame(deltaTime);
	}

	/// <summary>A scene object built inactive, so its references are set before Awake as a scene load does.</summary>
	protected static T Build<T>(string name, Action<T> setUp = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		if (setUp != null) setUp(component);
		go.SetActive(true);
		return component;
	}

	/// <summary>A child object with one component; ui gives it a RectTransform (UI components get one anyway).</summary>
	protected static T Child<T>(GameObject parent, string name, bool ui = false) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		if (ui || typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(typeof(T))) go.AddComponent<RectTransform>();
		return go.AddComponent<T>();
	}

	/// <summary>A spline of control points at the given local positions, under root.</summary>
	protected static CurvySpline Spline(GameObject root, string name, params Vector3[] points)
	{
		CurvySpline spline = Child<CurvySpline>(root, name);
		foreach (Vector3 p in points) Child<CurvySplineSegment>(spline.gameObject, "CP").transform.localPosition = p;
		return spline;
	}

	/// <summary>Calls a message the engine sends (OnTriggerEnter, OnCollisionEnter, OnPreCull…); its exceptions fail the test.</summary>
	protected static void Send(Component target, string message, params object[] args)
	{
		target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}

	/// <summary>What Application.OpenURL and the analytics and ads stand-ins print while the action runs.</summary>
	protected static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	/// <summary>The ad units the ads stand-in shows while the action runs, space-separated.</summary>
	protected static string ShownAds(Action action)
	{
		return string.Join(" ", Printed(action).Split('\n').Where(l => l.StartsWith("GoogleMobileAds Show: ")).Select(l => l.Substring(22).Trim()));
	}

	/// <summary>Runs frames until done holds, max frames at the most; says whether it holds.</summary>
	protected static bool RunUntil(Func<bool> done, int max = 600, float dt = 0.1f)
	{
		for (int i = 0; i < max && !done(); i++) EngineLoop.Frame(dt);
		return done();
	}
}
