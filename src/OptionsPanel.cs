/*
 * Settings panel that copies the stored fog, shadow, mipmap and effect flags into its toggles on
 * Awake, and writes each control change back through PlayerPrefsObject. The volume slider starts
 * from the live AudioListener volume, not from a stored value.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsPanel : MonoBehaviour
{
	public Slider volumeSlider;
	public Toggle fogToggle, shadowsToggle, mipmapsToggle, fxToggle;
	
	protected virtual void Awake()
	{	
		fogToggle.isOn = PlayerPrefsObject.enableFog();
		shadowsToggle.isOn = PlayerPrefsObject.enableShadows();
		mipmapsToggle.isOn = PlayerPrefsObject.enableMipmaps();
		fxToggle.isOn = PlayerPrefsObject.enableFX();
		volumeSlider.value = AudioListener.volume;
	}

	public virtual void OnVolumeSliderChangeValue(float value)
	{
		// Clamped so a slider range wider than 0..1 can never store an out-of-range volume.
		PlayerPrefsObject.volume(Mathf.Clamp01(value));
	}

	public virtual void SetFog(bool value)
	{
		PlayerPrefsObject.enableFog(value);
	}

	public virtual void SetShadows(bool value)
	{
		PlayerPrefsObject.enableShadows(value);
	}

	public virtual void SetMipmaps(bool value)
	{
		PlayerPrefsObject.enableMipmaps(value);
	}

	public virtual void SetFX(bool value)
	{
		PlayerPrefsObject.enableFX(value);
	}

	public virtual void SetSteeringMode(int steeringMode)
	{
		// The int is cast straight to the enum, so the caller must pass a valid SteeringMode
		// value.
		PlayerPrefsObject.steeringMode((VehicleETCInput.SteeringMode)steeringMode);
	}

	public virtual void KmhUnitToggle(bool isOn)
	{
		// Only the toggle being switched on writes, so the paired toggle's off event leaves the
		// unit unchanged.
		if(isOn)
		{
			PlayerPrefsObject.unit(0);
		}
	}

	public virtual void MPHUnitToggle(bool isOn)
	{
		if(isOn)
		{
			PlayerPrefsObject.unit(1);
		}
	}

	public virtual void Show()
	{
		// Moving to the last sibling draws the panel above its siblings.
		this.gameObject.transform.SetAsLastSibling();
		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
	}

	public virtual void Close()
	{
		this.gameObject.SetActive(false);
	}
}
