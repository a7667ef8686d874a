// Stand-in for EVP's VehicleViewConfig (vehicle physics plug-in, camera view settings): plain component, no member is used.
using UnityEngine;

namespace EVP
{
	public class VehicleViewConfig : MonoBehaviour
	{
	}
}
