/*
 * Handles pause, exit and graphics settings during gameplay. Awake applies the saved mipmap, fog,
 * FX and shadow choices. Pause freezes time, mutes audio and shows the banner and panel; in
 * multiplayer it also starts a 15-second timer that resumes play and shows a skippable video.
 * Resume and Exit both cancel that timer.
 */
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public Gameplay gameplay;
	public GameObject pausePanel;
	[Header("Atlas Texture")]
	[Space(5)]
	public Material atlasMaterial;
	public Texture2D mipmapsAtlasTexture;
	public Texture2D noMipmapsAtlasTexture;

	private Coroutine pauseRoutine;

	private void Awake()
	{
		SetMipmaps(PlayerPrefsObject.enableMipmaps());
		SetFog(PlayerPrefsObject.enableFog());
		SetFX(PlayerPrefsObject.enableFX());
		SetShadows(PlayerPrefsObject.enableShadows());
	}
	private void Start()
	{
		pausePanel.SetActive(false);

		// Only car-test and challenge modes show the banner during play; Resume hides it for every
		// other mode.
		if (gameplay.gameMode == AppConst.GameMode.CarTest ||
			gameplay.gameMode == AppConst.GameMode.Challenge)
		{
			AdManager.LoadOrShowBanner();
		}
	}

	public void Resume()
	{
		if (gameplay.gameMode != AppConst.GameMode.CarTest &&
			gameplay.gameMode != AppConst.GameMode.Challenge)
		{
			AdManager.HideOrDestroyBanner();
		}

		pausePanel.SetActive(false);
		AudioListener.volume = PlayerPrefsObject.volume();
		Time.timeScale = 1;

		if (gameplay.gameMode == AppConst.GameMode.Multiplayer)
        {
			gameplay.OnPaused(false);
			if (pauseRoutine != null)
            {
				StopCoroutine(pauseRoutine);
				pauseRoutine = null;
			}
		}
	}

	public void Pause()
	{
		AdManager.LoadOrShowBanner();
		AppManager.RefreshNow(null);
		AudioListener.volume = 0;
		Time.timeScale = 0;

		gameplay.SaveMetrics();

		if (gameplay.gameMode == AppConst.GameMode.Multiplayer)
        {
			gameplay.OnPaused(true);
		}

		pausePanel.SetActive(true);
		pausePanel.transform.SetAsLastSibling();

		if (gameplay.gameMode == AppConst.GameMode.Multiplayer)
			pauseRoutine = StartCoroutine(ShowVideo());
	}

	private IEnumerator ShowVideo()
	{
		// Uses a real-time wait because Pause set Time.timeScale to 0, and a scaled wait would
		// never finish.
		yield return new WaitForSecondsRealtime(15);
		Resume();
		AdManager.ShowSkippableVideo();
	}

	public void Exit()
	{
		AdManager.HideOrDestroyBanner();

		pausePanel.SetActive(false);

		GAManager.LogEvent("exit_game");

		// Car-test exits go to the garage with the tested car preselected; other modes load the
		// menu, and multiplayer passes true as the first argument.
		if (gameplay.gameMode != AppConst.GameMode.CarTest)
		{
			if (gameplay.gameMode != AppConst.GameMode.Multiplayer)
            {
				MenuScene.LoadSceneAsync(false, true);
			}
            else
            {
				if (pauseRoutine != null)
                {
					StopCoroutine(pauseRoutine);
					pauseRoutine = null;
				}
				MenuScene.LoadSceneAsync(true, true);
			}
		}
        else
        {
			AppConst.garageScene = new GarageScene()
			{
				fromTestCar = true,
				selectedCarSetting = gameplay.playerCar.gameSetting
			};
			AppConst.garageScene.LoadSceneAsync(true);
		}

		// While the counter is below 3, each exit shows a skippable video and increments it; at 3
		// it resets and a rewarded video plays. So counts 0, 1 and 2 give skippable videos and the
		// fourth exit a rewarded one. Setting 3 when no video is due makes the next shown video
		// the rewarded one.
		bool showVideo = !AdManager.disabledAds && !AdManager.LastScheduledAdsWasVideo();
		if (showVideo)
		{
			if (AdManager.skippableVideoShowCount < 3)
			{
				AdManager.skippableVideoShowCount++;
				AdManager.ShowSkippableVideo();
            }
            else
            {
				AdManager.skippableVideoShowCount = 0;
				AdManager.ShowRewardedVideo();
			}
        }
        else
        {
			AdManager.skippableVideoShowCount = 3;
		}
	}

	public void SetFog(bool value)
	{
		AppSettingsHelper.fog = value;
	}

	public void SetShadows(bool value)
	{
		AppSettingsHelper.SetShadows(value, LightShadows.Hard);
	}

	private void SetMipmaps(bool value)
	{
		// Swaps textures only when the material does not already hold the wanted one, unloading
		// the old texture before assigning the new one.
		var tex = mipmapsAtlasTexture;
		var changeMipMaps = false;
		if (value && atlasMaterial.mainTexture != mipmapsAtlasTexture)
		{
			tex = mipmapsAtlasTexture;
			changeMipMaps = true;
		}
		else if (!value && atlasMaterial.mainTexture != noMipmapsAtlasTexture)
		{
			tex = noMipmapsAtlasTexture;
			changeMipMaps = true;
		}

		if (changeMipMaps)
		{
			Resources.UnloadAsset(atlasMaterial.mainTexture);
			atlasMaterial.mainTexture = tex;
		}
	}

	private void SetFX(bool value)
	{
		// Affects only the vehicle controllers present when Awake runs.
		var controllers = FindObjectsOfType<EVP.VehicleController>();
		foreach (var controller in controllers)
		{
			VehicleControllerHelper.SetGroundMaterialManager(controller, value);
		}
	}

	public void CancelConnection()
	{
		// Disconnects only while connecting, connected or initializing; Exit runs in every case.
		switch (PhotonNetwork.connectionState)
		{
			case ConnectionState.Disconnected:
			case ConnectionState.Disconnecting:
				break;
			case ConnectionState.Connecting:
			case ConnectionState.Connected:
			case ConnectionState.InitializingApplication:
				PhotonNetwork.Disconnect();
				break;
			default:
				break;
		}

		Exit();
    }
}
