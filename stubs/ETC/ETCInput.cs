// Stand-in for the on-screen joystick kit's ETCInput: keeps the buttons by name (axes rest at 0); the
// static SetButton (stand-in only) plays the player's finger. A press or release counts as "down"/"up"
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

	static readonly Dictionary<string, ButtonState> buttons = new Dictionary<string, ButtonState>();

	public static float GetAxis (string axisName)
	{
		return 0f;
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
