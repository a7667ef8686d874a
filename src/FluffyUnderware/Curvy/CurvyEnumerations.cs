/*
 * Option sets for Curvy splines: clamping, position units, update timing, orientation, swirl,
 * interpolation, planes, Bezier handle modes, repeat order and connection heading.
 * CurvyInitialUpDefinition sits in the global namespace and carries [Obsolete], so uses of it are
 * flagged. That attribute is why System is imported.
 */
using System;
namespace FluffyUnderware.Curvy
{

    public enum CurvyClamping
    {
        Clamp,
        Loop,
        PingPong
    }

    public enum CurvyPositionMode
    {
        Relative,
        WorldUnits
    }

    public enum CurvyUpdateMethod
    {
        Update,
        LateUpdate,
        FixedUpdate
    }

    public enum CurvyOrientation
    {
        None,
        Dynamic,
        Static
    }
    
    public enum CurvyOrientationSwirl
    {
        None,
        Segment,
        AnchorGroup,
        AnchorGroupAbs
    }
}

[Obsolete]
public enum CurvyInitialUpDefinition
{
    ControlPoint,
    MinAxis
}

namespace FluffyUnderware.Curvy
{
    public enum CurvyInterpolation
    {
        Linear,
        CatmullRom,
        TCB,
        Bezier
    }


    public enum CurvyPlane
    {
        XY,
        XZ,
        YZ
    }

    /// <summary>
    /// The values are powers of two, so they can be OR-ed. The enum lacks [Flags], though, so a
    /// combination prints as a bare number.
    /// </summary>
    public enum CurvyBezierModeEnum
    {
        None=0,
        Direction=1,
        Length=2,
        Connections=4
    }

    public enum CurvyRepeatingOrderEnum
    {
        Random,
        Row
    }

    public enum ConnectionHeadingEnum
    {
        /// <summary>
        /// Minus, Sharp and Plus equal -1, 0 and 1; Auto is 2, outside that range.
        /// </summary>
        Minus=-1,
        Sharp=0,
        Plus=1,
        Auto=2
    }
}
