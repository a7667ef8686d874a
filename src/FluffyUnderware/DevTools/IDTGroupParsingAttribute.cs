/*
 * Implementers expose their group path as a string through Path.
 */
namespace FluffyUnderware.DevTools
{
    /// <summary>
    /// Indicates an attribute defines a group/subgroup (as tabs)
    /// </summary>
    public interface IDTGroupParsingAttribute
    {
        string Path { get; }
    }
}
