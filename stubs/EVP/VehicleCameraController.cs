// Stand-in for EVP's VehicleCameraController (vehicle physics plug-in): plain, keeps its mode and
// target; no camera movement.
using UnityEngine;

namespace EVP
{
	public class VehicleCameraController : MonoBehaviour
	{
		public enum Mode { AttachTo, SmoothFollow, MouseOrbit, LookAt, Free }

		public Mode mode = Mode.SmoothFollow;
		public Transform target;

		public void NextCameraMode ()
		{
			mode = (Mode)(((int)mode + 1) % System.Enum.GetValues(typeof(Mode)).Length);
		}

		public void ResetCamera ()
		{
		}
	}
}
