// Stand-in for EVP's RigidbodyPause (vehicle physics plug-in, rigidbody pausing): plain component, no member is used.
using UnityEngine;

namespace EVP
{
	public class RigidbodyPause : MonoBehaviour
	{
	}
}
