// Stand-in for the Unity engine's Plane (UnityEngine): the frustum planes GeometryUtility hands on; plain.
namespace UnityEngine
{
	public struct Plane
	{
	}
}
