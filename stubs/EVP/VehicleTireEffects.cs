// Stand-in for EVP's VehicleTireEffects (vehicle physics plug-in, tire smoke and skid marks): plain component, no member is used.
using UnityEngine;

namespace EVP
{
	public class VehicleTireEffects : MonoBehaviour
	{
	}
}
