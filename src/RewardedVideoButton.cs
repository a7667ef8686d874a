using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A button that shows a rewarded video and reports its result with itself as the sender, so the
/// handlers wired to several such buttons can tell them apart.
/// </summary>
[RequireComponent(typeof(Button))]
public class RewardedVideoButton : MonoBehaviour {

	[Serializable]
	public class RewardedVideoButtonEvent : UnityEvent<RewardedVideoButton, bool> { }

	public RewardedVideoButtonEvent onRewardedVideoFinished = new RewardedVideoButtonEvent();

	void Awake() {
		GetComponent<Button>().onClick.AddListener(ShowRewardedVideo);
	}

	void OnDestroy() {
		AdManager.onRewardedVideoFinished -= OnRewardedVideoFinished;
	}

	public void ShowRewardedVideo() {
		// Unsubscribed first so repeated clicks never report one video twice.
		AdManager.onRewardedVideoFinished -= OnRewardedVideoFinished;
		AdManager.onRewardedVideoFinished += OnRewardedVideoFinished;
		AdManager.ShowRewardedVideo(AdManager.EventSenderType.RewardedVideoButton);
	}

	void OnRewardedVideoFinished(AdManager.EventSenderType senderType, bool success) {
		AdManager.onRewardedVideoFinished -= OnRewardedVideoFinished;
		onRewardedVideoFinished.Invoke(this, success);
	}
}
