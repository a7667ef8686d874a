using UnityEngine;

/// <summary>
/// Splash screen: a Fade that raises onAlphaFinish once the fade-in completes. Show while showing or
/// shown does nothing, so a caller may call it every frame and still gets one onAlphaFinish.
/// </summary>
public class AlphaTransition : Fade {

	public delegate void OnAlphaFinishEvent();
	public OnAlphaFinishEvent onAlphaFinish;

	public bool shown { get; private set; }

	void Awake() {
		onFinishedFadeIn.AddListener(() => {
			if (onAlphaFinish != null) {
				onAlphaFinish();
			}
		});
	}

	public void Show() {
		if (shown) {
			return;
		}
		shown = true;
		FadeIn();
	}

	public void Hide(bool immediate) {
		shown = false;
		if (immediate) {
			HideNow();
		} else {
			FadeOut();
		}
	}
}
