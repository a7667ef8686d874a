/*
 * Generator option sets: collider shape, aspect scaling axis, reference source, UV axis, and a
 * three-way yes, no or auto choice.
 */
namespace FluffyUnderware.Curvy.Generator
{
    public enum CGColliderEnum
    {
        None,
        Mesh,
        Box,
        Sphere
    }

    public enum CGKeepAspectMode
    {
        Off,
        ScaleU,
        ScaleV
    }

    public enum CGReferenceMode
    {
        Source,
        Self
    }

    public enum CGUVEnum
    {
        U,
        V
    }

    public enum CGYesNoAuto
    {
        Yes,
        No,
        Auto
    }
}
