// Stand-in for EVP's VehicleVisuals (vehicle physics plug-in, wheel visuals): plain component, no member is used.
using UnityEngine;

namespace EVP
{
	public class VehicleVisuals : MonoBehaviour
	{
	}
}
