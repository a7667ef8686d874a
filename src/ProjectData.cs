/*
 * Holds project settings fetched as a record, with field defaults that stand in when nothing
 * arrives. loaded carries NonSerialized, so it is excluded from serialization. isLastVersion
 * formats the app version as "v" plus the version, and compares it with current_version ignoring
 * case. It does this only when current_version_enable_check is on; otherwise it reports true.
 */
using System;

/// <summary>
/// Project data.
/// </summary>
[Serializable]
public class ProjectData 
{
	private const string versionFormat = "v{0}";
	public bool enabled;
	public bool current_version_enable_check;
	[NonSerialized]
	public bool loaded;
	/// <summary>
	/// The default is the running app's own version, so isLastVersion stays true unless a fetched
	/// record overrides this field.
	/// </summary>
	public string current_version = string.Format(versionFormat, AppSettingsHelper.version);
	public string features_youtube_link = "https://youtu.be/VIDEO_ID";
	public string features_youtube_deep_link = "vnd.youtube://VIDEO_ID";
	public string fb_app_link_url = "https://fb.me/APP_LINK_ID";
	public string fb_invite_preview_image_url = "https://images.example/invite_preview.png";
	public string fb_share_link_url = "https://www.facebook.com/PAGE_ID";
	public bool fb_share_link_enable;
	
	public override string ToString()
	{
		return string.Format("[current_version = {0}] {1} {2} {3} {4} {5} {6} {7}", current_version, enabled, features_youtube_link, features_youtube_deep_link, fb_app_link_url, fb_invite_preview_image_url, fb_share_link_url, fb_share_link_enable);
	}

	public bool isLastVersion
	{
		get
		{
			if(current_version_enable_check)
			{
				return (string.Format(versionFormat, AppSettingsHelper.version).Equals(current_version, StringComparison.OrdinalIgnoreCase));
			}
			return true;
		}
	}
}
