/*
 * Toggles the MenuTooltip objects found at Start: hidden ones fade in and stay opaque for
 * showDuration seconds, visible ones fade out, and those under an inactive parent are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class MenuHelpButton : MonoBehaviour {

	public float showDuration = 5f;

	private Button button;

	private MenuTooltip[] tooltips;
	
	void Start () {
		button = GetComponent<Button>();
		// FindObjectsOfType returns only active objects, so tooltips inactive at Start are never
		// toggled.
		tooltips = FindObjectsOfType<MenuTooltip>();
		button.onClick.AddListener(OnClick);
	}

	public void OnClick () {
		for(int i = 0; i < tooltips.Length; i++) {
			if(tooltips[i].transform.parent != null && !tooltips[i].transform.parent.gameObject.activeSelf)
				continue;
			if(!tooltips[i].isActiveAndEnabled)
				tooltips[i].FadeIn(showDuration);
			else
				tooltips[i].Hide();
		}
	}
}
