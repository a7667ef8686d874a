// Stand-in for the Unity engine's Plane (UnityEngine): a plain plane (normal and distance from the origin).
namespace UnityEngine
{
	public struct Plane
	{
		public Vector3 normal { get; set; }
		public float distance { get; set; }

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot(normal, inPoint);
		}
	}
}
