// Stand-in for the Unity engine's Camera (UnityEngine): keeps its settings and projects points with a real
// perspective projection. Camera.main is the first enabled camera tagged "MainCamera" (failing that, the first
// enabled camera, so a scene built without tags still has one).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
				{
					if (!camera.isActiveAndEnabled)
						continue;
					if (camera.CompareTag("MainCamera"))
						return camera;
					if (first == null)
						first = camera;
				}
				return first;
			}
		}

		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		float tanHalfFov { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// Pixels from the bottom-left corner; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float depth = local.z != 0f ? local.z : 1E-06f;
			float nx = local.x / (depth * tanHalfFov * aspect);
			float ny = local.y / (depth * tanHalfFov);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			float nx = Screen.width > 0 ? pos.x / Screen.width * 2f - 1f : 0f;
			float ny = Screen.height > 0 ? pos.y / Screen.height * 2f - 1f : 0f;
			Vector3 local = new Vector3(nx * tanHalfFov * aspect, ny * tanHalfFov, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}
	}
}
