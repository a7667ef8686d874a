/*
 * Sets up a scheduled reward from the daily Facebook share settings and reads a stored last post
 * id. A link share made after login is rewarded, and the button starts disabled when link sharing
 * is turned off in project data.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class FacebookDailyShareButton : ScheduledRewardButton
{
	[Header("Player Prefs")]
	[Space(5)]
	[FormerlySerializedAs("Last PostId Key")] public string ppKeyLastPostId;

	public string lastPostId { get; private set; }

	protected override void Start()
	{
		startReward = GameSettings.fbDailyShareStartReward;
		increment = GameSettings.fbDailyShareIncrement;
		limit = GameSettings.fbDailyShareLimit;
		hours = GameSettings.fbDailyShareHours;
		base.Start();
		// Checked after base.Start, so this disable comes last.
		if (!AppConst.projectData.fb_share_link_enable)
		{
			button.interactable = false;
		}
	}

	protected override void LoadPlayerPrefs()
	{
		base.LoadPlayerPrefs();
		// Gets an empty string when the key has no stored value; this is the only place the
		// property is assigned.
		lastPostId = PlayerPrefsHelper.GetString(ppKeyLastPostId, string.Empty);
	}

	public void SharePlayStoreLink()
	{
		button.interactable = false;

		if (!allowed)
			return;

		FacebookManager.LoginAndShareLink(AppConst.projectData.fb_share_link_url,
			(result) =>
			{
				// Only a share that succeeded and was not cancelled is rewarded.
				if (result.success && !result.cancelled)
				{
					Save((success) =>
					{
					});
				}
                else
                {
					button.interactable = true;
				}
			});
	}
}
