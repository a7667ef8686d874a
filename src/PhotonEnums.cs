/// <summary>
/// Ownership mode defines how an Object's owner is determined at start
/// </summary>
public enum OwnershipOption
{
    /// <summary>
    /// Fixed comes first, so an unset OwnershipOption field reads Fixed.
    /// </summary>
    Fixed,
    Takeover,
    Request
}

/// <summary>
/// This is the current detailed state for a Realtime.LoadBalancingClient (Photon implementation)
/// </summary>
public enum ConnectionState
{
    /// <summary>
    /// Explicit values keep each state's integer fixed whatever the member order.
    /// </summary>
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
    InitializingApplication = 4
}
