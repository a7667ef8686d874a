// Stand-in for the Facebook SDK's FB (Facebook.Unity): no sign-in service is rebuilt, so each call
// answers at once with a plain result (not cancelled, no error). Login makes the user logged in; a
// shared link gets a fresh post id.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			IsLoggedIn = true;
			if (callback != null)
			{
				callback(new LoginResult("{\"granted_permissions\":\"" + string.Join(",", permissions ?? new string[0]) + "\"}"));
			}
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			string postId = Guid.NewGuid().ToString("N");
			if (callback != null)
			{
				callback(new ShareResult("{\"postId\":\"" + postId + "\"}", postId));
			}
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				if (callback != null)
				{
					callback(new AppInviteResult("{\"didComplete\":true}"));
				}
			}
		}
	}
}
