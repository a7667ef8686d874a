// Stand-in for the Unity engine's UI controls (UnityEngine.UI): Selectable, ColorBlock, Button, Toggle, Slider, Dropdown,
// ScrollRect. Plain: no input or drawing; values are kept and the value-changed events are raised on change.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Imitates Unity's UI controls with no pointer input, so Button.onClick and the value-changed
	/// events fire only when code invokes them or sets a value; Slider and Dropdown clamp a value
	/// before comparing it with the old one, as Unity's do.
	/// </summary>
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock { normalColor = Color.white };
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField]
		bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f;
		public float maxValue = 1f;

		[SerializeField]
		float m_Value;

		public float value
		{
			get { return m_Value; }
			set
			{
				float clamped = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value == clamped)
					return;
				m_Value = clamped;
				onValueChanged.Invoke(clamped);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;

			public OptionData() { }

			public OptionData(string text) { this.text = text; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();

		[SerializeField]
		int m_Value;

		// Kept within the options; ignored while there are none.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (options.Count == 0)
					return;
				int clamped = Mathf.Clamp(value, 0, options.Count - 1);
				if (clamped == m_Value)
					return;
				m_Value = clamped;
				onValueChanged.Invoke(clamped);
			}
		}

		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
		}

		// No caption is drawn here.
		public void RefreshShownValue() { }
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public float horizontalNormalizedPosition;
	}
}
