/// <summary>
/// Sets up a scheduled reward from the daily Facebook invite settings. InviteFriends disables the
/// button and sends an app-link invite, then calls Save on success or re-enables the button on
/// failure.
/// </summary>
public class FacebookDailyInviteButton : ScheduledRewardButton
{
	protected override void Start()
	{
		startReward = GameSettings.fbDailyInviteStartReward;
		increment = GameSettings.fbDailyInviteIncrement;
		limit = GameSettings.fbDailyInviteLimit;
		hours = GameSettings.fbDailyInviteHours;
		base.Start();
	}

	public void InviteFriends()
	{
		button.interactable = false;

		if (!allowed)
			return;

		FacebookManager.InviteFriends(AppConst.projectData.fb_app_link_url,
			(result) =>
			{
				if (result.success)
				{
					Save(null);
				}
                else
                {
					button.interactable = true;
				}
			},
			AppConst.projectData.fb_invite_preview_image_url);
	}
}
