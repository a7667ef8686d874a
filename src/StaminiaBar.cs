using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health bar of the thief car; value 0..1 is shown as the fill of the bar image.
/// </summary>
public class StaminiaBar : MonoBehaviour {

	public Image fillImage;

	private float _value = 1f;

	public float value {
		get {
			return _value;
		}
		set {
			_value = Mathf.Clamp01(value);
			if (fillImage != null) {
				fillImage.fillAmount = _value;
			}
		}
	}
}
