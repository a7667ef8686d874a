/*
 * Fades a Text in, holds it, fades it out and deactivates it, driven by a stage machine in Update.
 * Fade records a start time on its first call, interpolates alpha until its timeout, then advances
 * the stage. The Show and Hide stages do nothing per frame.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class MenuTooltip : MonoBehaviour {

	public enum Stage {
		Show,
		FadeIn,
		Opaque,
		FadeOut,
		Hide
	}
	
	public Stage stage = Stage.FadeIn;
	public float opaqueTime = 3.5f;
	public float fadeInTime = 0.5f;
	public float fadeOutTime = 1f;

	private Text text;
	private float timeCache;
	private float alphaCache;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
		// The authored alpha is the level reached after fading in and held while opaque.
		alphaCache = text.color.a;
	}
	
	// Update is called once per frame
	void Update () {
		switch(stage){
			case Stage.FadeIn:
				Fade(0f, fadeInTime, alphaCache, Stage.Opaque, true);
			break;
			case Stage.Opaque:
				Fade(alphaCache, opaqueTime, alphaCache, Stage.FadeOut, true);
			break;
			case Stage.FadeOut:
				Fade(alphaCache, fadeOutTime, 0f, Stage.Hide, false);
			break;
		}
	}

	void Fade(float alphaStart, float timeout, float alphaEnd, Stage nextStage, bool activeEnd){
		// A timeCache of 0 marks a stage not yet started, which is why callers reset it; e.g. with
		// fadeInTime 0.5, 0.25 s in the alpha is half of alphaCache.
		if(timeCache == 0) {
			timeCache = Time.time;
			text.color = ColorHelper.SetAlpha(text.color, alphaStart);
		}
		else{
			float time = Time.time - timeCache;
			if(time < timeout){
				time = time / timeout;
				float alpha = Mathf.Lerp(alphaStart, alphaEnd, time);
				text.color = ColorHelper.SetAlpha(text.color, alpha);
			}
			else{
				stage = nextStage;
				timeCache = 0;
				if(isActiveAndEnabled != activeEnd)
					GameObjectHelper.Activate(this, activeEnd);
			}
		}
	}

	public void FadeIn(float timeout){
		stage = Stage.FadeIn;
		timeCache = 0;
		opaqueTime = timeout;
		if(!isActiveAndEnabled)
			GameObjectHelper.Activate(this, true);
	}

	public void Show(){
		stage = Stage.Show;
		if(!isActiveAndEnabled)
			GameObjectHelper.Activate(this, true);
	}

	public void Hide(){
		if(isActiveAndEnabled){
			stage = Stage.FadeOut;
			timeCache = 0;
		}
	}
}
