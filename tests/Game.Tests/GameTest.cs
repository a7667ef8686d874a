using System;
using System.IO;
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
		Time.timeScale = 1f;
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
}
