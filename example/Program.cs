// The start: plays the engine's part for the boot scene. It creates the boot scene's objects with the
// references the scene holds, then runs the engine stand-in's player loop until the Loader activates
// the menu scene (exit 0) or a frame limit is reached (exit 1).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
	const int frameLimit = 600;

	static int Main()
	{
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: {0} ({1})", scene.name, mode);

		// The boot scene, built inactive so every reference is set before Awake, as a scene load does.
		GameObject boot = new GameObject("Boot");
		boot.SetActive(false);
		GameObject panel = new GameObject("LoadingPanel");
		panel.transform.SetParent(boot.transform);
		GameObject bar = new GameObject("ProgressBar");
		bar.transform.SetParent(panel.transform);
		panel.AddComponent<LoadingPanel>().progressBarImage = bar.AddComponent<Image>();
		boot.AddComponent<ProjectAppManager>().firebaseDatabaseName = "project_data";
		boot.AddComponent<Bootstrapper>();
		boot.AddComponent<Loader>();
		boot.SetActive(true);

		float shown = -1f;
		for (int frame = 1; frame <= frameLimit; frame++)
		{
			EngineLoop.Frame(1f / 30f);
			if (LoadingPanel.progressBarValue != shown)
			{
				shown = LoadingPanel.progressBarValue;
				Console.WriteLine("frame {0}: loading {1:0.00}", frame, shown);
			}
			if (SceneManager.GetActiveScene().name == "MenuScene")
			{
				Console.WriteLine("frame {0}: MenuScene active", frame);
				return 0;
			}
		}
		Console.Error.WriteLine("MenuScene not reached in {0} frames", frameLimit);
		return 1;
	}
}
