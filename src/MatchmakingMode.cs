/*
 * Byte-backed options for random-join matchmaking, plus a [Flags] set of property types.
 * GameAndActor equals Game | Actor, so a bit test for Game or for Actor also holds on it. The
 * System import supplies the Flags attribute.
 */
using System;

/// <summary>
/// Options for matchmaking rules for OpJoinRandom.
/// </summary>
public enum MatchmakingMode : byte
{
    /// <summary>
    /// Default option: Fills up rooms (oldest first) to get players together as fast as possible.
    /// </summary>
    FillRoom = 0,

    SerialMatching = 1,

    RandomMatching = 2
}

/// <summary>
/// Defines which Player Custom Properties should be obtained from the server when joining a room.
/// </summary>
[Flags]
public enum PropertyTypeFlag : byte
{
    /// <summary>No Properties should be broadcast.</summary>
    None = 0x00,
    /// <summary>Game Custom Properties should be broadcast.</summary>
    Game = 0x01,
    /// <summary>Actor Custom Properties should be broadcast.</summary>
    Actor = 0x02,
    /// <summary>All Custom Properties should be broadcast.</summary>
    GameAndActor = 0x03
}
