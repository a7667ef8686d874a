// Stand-in for EVP's WheelData (vehicle physics plug-in): plain per-wheel state.
using UnityEngine;

namespace EVP
{
	public class WheelData
	{
		public Vector2 tireSlip;
	}
}
