// Stand-in for the Unity engine's UnityEngine.Rendering namespace: only imported by the game's scripts, so it is empty.
namespace UnityEngine.Rendering
{
}
