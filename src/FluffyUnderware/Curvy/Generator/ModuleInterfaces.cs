/*
 * Contracts for generator modules: creating and destroying resource Components per context,
 * flagging external input support, answering slot data requests, and, for paths, reporting length
 * and closedness.
 */
using UnityEngine;
namespace FluffyUnderware.Curvy.Generator
{
    public interface ICGResourceLoader
    {
        Component Create(CGModule module, string context);
        void Destroy(CGModule module, Component obj, string context, bool kill);
    }

    public interface IExternalInput
    {
        bool SupportsIPE { get; }
    }

    public interface IOnRequestProcessing
    {
        /// <summary>
        /// params lets callers pass any number of requests, including none, which arrive as an
        /// empty array.
        /// </summary>
        CGData[] OnSlotDataRequest(CGModuleInputSlot requestedBy, CGModuleOutputSlot requestedSlot, params CGDataRequestParameter[] requests);
    }

    public interface IOnRequestPath : IOnRequestProcessing
    {
        float PathLength { get; }
        bool PathIsClosed { get; }
    }
}
