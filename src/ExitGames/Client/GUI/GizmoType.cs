/*
 * Shapes a gizmo can be drawn as, each in wire or solid form.
 */
namespace ExitGames.Client.GUI
{
    public enum GizmoType
    {
        WireSphere,
        Sphere,
        WireCube,
        Cube
    }
}
