// Stand-in for the on-screen joystick kit's ETCTouchPad: plain component, no member is used.
using UnityEngine;

public class ETCTouchPad : MonoBehaviour
{
}
