using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health bar of the thief car; value 0..1 is shown as the fill of the bar image.
/// </summary>
public class StaminiaBar : MonoBehaviour {

	public Image fillImage;

	// Gameplay sets 1 or the thief's normalized health, already within 0..1.
	public float value {
		set {
			if (fillImage != null) {
				fillImage.fillAmount = value;
			}
		}
	}
}
