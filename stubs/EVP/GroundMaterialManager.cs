// Stand-in for EVP's GroundMaterialManager (vehicle physics plug-in, ground materials): plain component, no member is used.
using UnityEngine;

namespace EVP
{
	public class GroundMaterialManager : MonoBehaviour
	{
	}
}
