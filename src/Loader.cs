/*
 * Shows the loading panel, loads MenuScene asynchronously with activation held back, and each
 * frame reports progress. The scene is released only once the load and both ProjectAppManager
 * flags are done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class Loader : MonoBehaviour {

	private AsyncOperation asyncOperation;

    // Unity

    void Start ()
    {
        StartCoroutine(LoadScene());
    }

    void Update ()
    {
        if (asyncOperation != null)
        {
            // Reset every frame, so activation is allowed only on a frame where all conditions
            // hold together.
            asyncOperation.allowSceneActivation = false;
            float progressValue = asyncOperation.progress;
            // Unity's async progress stops at 0.9 while activation is held, so each finished flag
            // adds 0.05 and the bar can reach 1.0; e.g. 0.9 with only databaseDone gives 0.95.
            progressValue += (ProjectAppManager.databaseDone) ? 0.05f : 0f;
            progressValue += (ProjectAppManager.nowDone) ? 0.05f : 0f;
            LoadingPanel.progressBarValue = progressValue;
            bool areDone = ProjectAppManager.nowDone && ProjectAppManager.databaseDone;
            if (asyncOperation.progress >= 0.9f && areDone)
            {
                asyncOperation.allowSceneActivation = true;
            }
        }
    }

    // Methods

    IEnumerator LoadScene ()
    {
		LoadingPanel.Show(0f);
		yield return null;
		if(asyncOperation == null){
	        asyncOperation = SceneManager.LoadSceneAsync("MenuScene", LoadSceneMode.Single);
			if(asyncOperation != null) asyncOperation.allowSceneActivation = false;
			yield return asyncOperation;
		}
    }
}
