/*
 * Pulses the alpha of a Button's normal color back and forth until the first click, then puts back
 * the original color. When disableWhenClickForever is set, the click is saved under
 * playerPrefsKey, and a saved true disables the component on later loads.
 */
using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class HighlightButton : MonoBehaviour
{
	[Range(0, 1)]
	public float fromAlpha;
	[Range(0, 1)]
	public float toAlpha = 1;
	public float alphaTime = 1;
	public AnimationCurve alphaCurve = AnimationCurve.Linear(0, 0, 1, 1);

	[Header("First Click Setting")]
	[Space(5)]
	public bool disableWhenClickForever = true;
    public string playerPrefsKey = string.Empty;

	private Button button;
	private ColorBlock colorBlock;
	private Color defaultNormalColor;
	float startTime;
	bool reverse;
	bool done;

    protected virtual void Awake()
	{
		button = GetComponent<Button>();

		if (disableWhenClickForever)
		{
			done = PlayerPrefsHelper.GetBool(playerPrefsKey, false);
			if (done)
			{
				enabled = false;
			}
		}
	}
	
	protected virtual void Start()
	{
		// Start runs after Awake and caches the unpulsed normal color so a click can restore it.
		colorBlock = button.colors;
		defaultNormalColor = colorBlock.normalColor;
	}

    protected virtual void OnEnable()
	{
		button.onClick.AddListener(OnClick);
	}

    protected virtual void OnDisable()
	{
		button.onClick.RemoveListener(OnClick);
	}

    protected virtual void Update()
	{
		if (done) return;
		// Every alphaTime seconds the direction flips and the timer restarts.
		if (Time.time - startTime > alphaTime)
		{
			reverse = !reverse;
			startTime = Time.time;
		}

		float x = Mathf.Clamp01((Time.time - startTime) / alphaTime);
		float result;
		if (!reverse)
		{
			// Example: with fromAlpha 0.2, toAlpha 1 and the linear curve at x 0.5, the result is
			// 0.6; the curve runs the alpha from fromAlpha to toAlpha.
			result = fromAlpha + alphaCurve.Evaluate(x) * (toAlpha - fromAlpha);
		}
		else
		{
			result = fromAlpha + alphaCurve.Evaluate(1 - x) * (toAlpha - fromAlpha);
		}

		SetAlpha(result);
	}
	
	protected void SetAlpha(float a)
	{
		colorBlock.normalColor = ColorHelper.SetAlpha(colorBlock.normalColor, a);
		button.colors = colorBlock;
	}

    protected virtual void OnClick()
	{
		if (disableWhenClickForever)
		{
			PlayerPrefsHelper.SetBool(playerPrefsKey, true);
		}
		done = true;
		// The cached color block is reused, so only the normal color is reset.
		colorBlock.normalColor = defaultNormalColor;
		button.colors = colorBlock;
	}
}
