/*
 * Wraps the Facebook SDK behind static calls that route through one lazily created,
 * scene-persistent instance loaded from a Resources prefab. Creating that instance runs Awake,
 * which starts SDK initialization or signals app activation, so the first static call also brings
 * the SDK up. Login requests the configured read permissions, and the share and invite helpers
 * turn SDK results into the simpler Result type. LoginAndShareLink chains the two, logging in
 * first only when no user is logged in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour {

	const string RESOURCE_NAME = "Core/FBManager";
	static FacebookManager _instance;
	/// <summary>
	/// Lazily instantiates the prefab from Resources on first use; if the prefab is missing this
	/// returns null, and Login and Init then throw.
	/// </summary>
	static FacebookManager instance {
		get {
			if (_instance == null) {
				FacebookManager prefab = Resources.Load<FacebookManager>(RESOURCE_NAME);
				if (prefab != null) {
					_instance = Instantiate<FacebookManager>(prefab);
					GameObjectHelper.RemoveCloneInName(_instance);
				} else {
					Debugger.LogError("the resource FBManager prefab can't find");
				}
			}
			return _instance;
		}
	}

	#region Get API params
	public class Result {
		public Result(bool success, string rawResult, string postId, bool cancelled) {
			this.success = success;
			this.rawResult = rawResult;
			this.postId = postId;
			this.cancelled = cancelled;
		}
		public bool success { get; private set; }
		public string rawResult { get; private set; }
		public string postId { get; private set; }
		public bool cancelled { get; private set; }
	}
	#endregion

	#region Properties
	public static bool initialized {
		get {
			return FB.IsInitialized;
		}
	}
	public static bool isLoggedIn {
		get {
			return FB.IsLoggedIn;
		}
	}
	#endregion

	#region Setup

	/// <summary>
	/// Serialized on the prefab, so the inspector can override these defaults; an empty array or
	/// null makes Login request no permissions.
	/// </summary>
	public string[] permissions = new string[] { "public_profile", "email", "user_friends" };

    void Awake() {
		// The instance outlives scene loads, so the static instance property keeps pointing at a
		// live object.
		DontDestroyOnLoad(this);
		if (!FB.IsInitialized) {
			// Initialize the Facebook SDK with an InitDelegate for post initialization
			FB.Init(InitCallback, OnHideUnity);
		} else {
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
	}

    private void OnHideUnity (bool isUnityShown) {
	}

	private void InitCallback ()
	{
		if (FB.IsInitialized)
		{
			// Signal an app activation App Event
			FB.ActivateApp();
		}
		else
		{
		}
	}
	#endregion

	#region Login, etc

	public static void Login (Action<bool> callback) {
		instance._Login (callback);
	}
	void _Login (Action<bool> callback) {
		// Success is read from FB.IsLoggedIn after the attempt, not from the result object, so a
		// cancelled dialog reports false.
		FB.LogInWithReadPermissions (permissions != null && permissions.Length > 0 ? permissions : null, result => {
			bool success = FB.IsLoggedIn;
			callback (success);
		});
	}
	void _Init () {
	}
	public static void Init () {
		instance._Init();
	}
	public static void LoginAndShareLink (string uriString, Action<Result> callback = null) {
		if (isLoggedIn) {
			ShareLink(AppConst.projectData.fb_share_link_url, callback);
		} else {
			// A failed or cancelled login answers the callback with a failed result.
			Login (success => {
				if (success) {
					ShareLink(AppConst.projectData.fb_share_link_url, callback);
				} else if (callback != null) {
					callback(new Result(false, string.Empty, string.Empty, false));
				}
			});
		}
	}
	// https://developers.facebook.com/docs/unity/reference/current/FB.ShareLink
	public static void ShareLink (string uriString, Action<Result> callback = null) {
		// Building the Uri throws for a null or malformed string before the SDK is called.
		FB.ShareLink(
			contentURL: new Uri(uriString),
			contentTitle: string.Empty,
			contentDescription: string.Empty,
			photoURL: null,
			callback: result => {
				if (callback == null) {
					return;
				}
				// Cancellation or any error counts as failure even if a post id came back; both
				// later branches report success, differing only in whether a post id exists.
				if (result.Cancelled || !SystemHelper.IsNullOrEmpty(result.Error)) {
					callback(new Result(false, result.RawResult, result.PostId, result.Cancelled));
				} else if (!SystemHelper.IsNullOrEmpty(result.PostId)) {
					callback(new Result(true, result.RawResult, result.PostId, result.Cancelled));
				} else {
					// Share succeeded without postID
					callback(new Result(true, result.RawResult, result.PostId, result.Cancelled));
				}
			}
		);
	}
	/// <summary>
	/// Unlike ShareLink, the callback is required here and the post id is always reported as empty.
	/// </summary>
	public static void InviteFriends (string uriString, Action<Result> callback, string previewImageUrl = null) {
		FB.Mobile.AppInvite (
			appLinkUrl: new Uri(uriString),
			previewImageUrl: SystemHelper.IsNullOrEmpty(previewImageUrl) ? null : new Uri(previewImageUrl),
			callback: (result) => {
				if (result.Cancelled || !SystemHelper.IsNullOrEmpty(result.Error)) {
					callback(new Result(false, result.RawResult, string.Empty, result.Cancelled));
				} else {
					callback(new Result(true, result.RawResult, string.Empty, result.Cancelled));
				}
			}
		);
	}

	public static void CheckPublicPost (string postId, Action<Result> callback) {
	}
	#endregion
}
