/// <summary>
/// Lite Receiver Group options for OpRaiseEvent operations.
/// </summary>
/// <remarks>Standard options are: Others (default), All (including own client) and MasterClient.</remarks>
public enum ReceiverGroup : byte
{
    /// <summary>
    /// Others (default): Sends the event to all but active client
    /// </summary>
    Others = 0,

    /// <summary>
    /// All: Sends the event to all
    /// </summary>
    All = 1,

    /// <summary>
    /// MasterClient: Sends the event to the Master Client of the room
    /// </summary>
    MasterClient = 2
}
