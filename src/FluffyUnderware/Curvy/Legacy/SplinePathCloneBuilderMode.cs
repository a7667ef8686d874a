/*
 * Whether clones are built one by one or as a group.
 */
namespace FluffyUnderware.Curvy.Legacy
{
    public enum SplinePathCloneBuilderMode
    {
        CloneIndividual,
        CloneGroup
    }
}
