// Stand-in for the Unity engine's UnityEngine.Rendering namespace: only imported by the game's scripts, so one plain enum keeps the namespace.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
	}
}
