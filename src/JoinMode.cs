/// <summary>
/// Defines how a room is joined.
/// </summary>
public enum JoinMode : byte
{
    /// <summary>
    /// Byte-backed with explicit values 0 to 3, so reordering keeps each integer.
    /// </summary>
    Default = 0,
    CreateIfNotExists = 1,
    JoinOrRejoin = 2,
    RejoinOnly = 3
}
