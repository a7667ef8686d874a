using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Splash screen that fades in over duration seconds of real time and raises onAlphaFinish once
/// the fade-in completes. Show while showing or shown does nothing, so a caller may call it every
/// frame and still gets one onAlphaFinish.
/// </summary>
public class AlphaTransition : MonoBehaviour {

	public delegate void OnAlphaFinishEvent();
	public OnAlphaFinishEvent onAlphaFinish;

	public Graphic graphic;
	public float duration = 0.5f;

	public bool shown { get; private set; }

	private float alpha;
	private Coroutine routine;

	public void Show() {
		if (shown) {
			return;
		}
		shown = true;
		gameObject.SetActive(true);
		Play(1f);
	}

	public void Hide(bool immediate) {
		shown = false;
		if (routine != null) {
			StopCoroutine(routine);
			routine = null;
		}
		if (immediate || !gameObject.activeSelf) {
			SetAlpha(0f);
			gameObject.SetActive(false);
			return;
		}
		Play(0f);
	}

	void Play(float target) {
		if (routine != null) {
			StopCoroutine(routine);
		}
		routine = StartCoroutine(FadeTo(target));
	}

	IEnumerator FadeTo(float target) {
		float from = alpha;
		float start = Time.unscaledTime;
		float t = 0f;
		while (t < 1f) {
			yield return null;
			t = duration > 0f ? Mathf.Clamp01((Time.unscaledTime - start) / duration) : 1f;
			SetAlpha(Mathf.Lerp(from, target, t));
		}
		routine = null;
		if (target > 0f) {
			if (onAlphaFinish != null) {
				onAlphaFinish();
			}
		} else {
			gameObject.SetActive(false);
		}
	}

	void SetAlpha(float value) {
		alpha = value;
		if (graphic != null) {
			Color color = graphic.color;
			graphic.color = new Color(color.r, color.g, color.b, value);
		}
	}
}
