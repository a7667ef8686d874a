/*
 * Clamping modes for a value, from no bound to both bounds, and message severities.
 */
using System;

namespace FluffyUnderware.DevTools
{
    public enum DTValueClamping
    {
        None,
        Min,
        Max,
        Range
    }

    public enum DTMessageType
    {
        None,
        Info,
        Warning,
        Error
    }

}
