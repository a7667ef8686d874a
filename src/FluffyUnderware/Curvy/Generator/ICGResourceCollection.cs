/*
 * A counted set of resources exposed as a Component array.
 */
using UnityEngine;
namespace FluffyUnderware.Curvy.Generator
{
    public interface ICGResourceCollection
    {
        int Count { get; }
        Component[] ItemsArray { get; }
    }

}
