// Stand-in for the on-screen joystick kit's ETCInput: keeps the axes and buttons by name; the static
// SetAxis/SetButton (stand-in only) play the player's finger. A press or release counts as "down"/"up"
// in the frame it happens and in the next one.
using System.Collections.Generic;
using UnityEngine;

public class ETCInput : MonoBehaviour
{
	class ButtonState
	{
		public bool pressed;
		public int changedFrame = -10;
	}

	static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
	static readonly Dictionary<string, ButtonState> buttons = new Dictionary<string, ButtonState>();

	public static float GetAxis (string axisName)
	{
		float value;
		return axes.TryGetValue(axisName, out value) ? value : 0f;
	}

	public static bool GetButton (string buttonName)
	{
		ButtonState state;
		return buttons.TryGetValue(buttonName, out state) && state.pressed;
	}

	public static bool GetButtonDown (string buttonName)
	{
		ButtonState state;
		return buttons.TryGetValue(buttonName, out state) && state.pressed && Time.frameCount <= state.changedFrame + 1;
	}

	public static bool GetButtonUp (string buttonName)
	{
		ButtonState state;
		return buttons.TryGetValue(buttonName, out state) && !state.pressed && Time.frameCount <= state.changedFrame + 1;
	}

	public static void SetAxis (string axisName, float value)
	{
		axes[axisName] = Mathf.Clamp(value, -1f, 1f);
	}

	public static void SetButton (string buttonName, bool pressed)
	{
		ButtonState state;
		if (!buttons.TryGetValue(buttonName, out state))
		{
			state = new ButtonState();
			buttons[buttonName] = state;
		}
		if (state.pressed != pressed)
		{
			state.pressed = pressed;
			state.changedFrame = Time.frameCount;
		}
	}
}
