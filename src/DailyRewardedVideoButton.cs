/*
 * Sets up a scheduled reward from the daily rewarded-video settings and grants it through a
 * rewarded video from AdManager. Save runs only when the finished-video event reports success.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardedVideoButton : ScheduledRewardButton
{
	protected override void Start()
	{
		startReward = GameSettings.dailyRewardedVideoReward;
		increment = GameSettings.dailyRewardedVideoReward;
		limit = GameSettings.dailyRewardedVideoLimit;
		hours = GameSettings.dailyRewardedVideoHours;
		base.Start();
	}

	public void ShowRewardedVideo()
	{
		button.interactable = false;

		if (!allowed)
			return;

		// Removing before adding keeps a single subscription if the method runs again before the
		// video ends.
		AdManager.onRewardedVideoFinished -= OnRewardedVideoFinished;
		AdManager.onRewardedVideoFinished += OnRewardedVideoFinished;

		AdManager.ShowRewardedVideo();
	}

	private void OnRewardedVideoFinished(AdManager.EventSenderType senderType, bool success)
	{
		AdManager.onRewardedVideoFinished -= OnRewardedVideoFinished;

		if (success)
		{
			Save(null);
		}
        else
        {
			button.interactable = true;
		}
	}
}
