/// <summary>
/// Available servers to connect to.
/// </summary>
public enum ServerConnection
{
    /// <summary>This server is where matchmaking gets done and where clients get directed to the Game Server which actually runs the rooms.</summary>
    MasterServer,

    /// <summary>This server is where a room actually is executed.</summary>
    GameServer,

    /// <summary>This server offers the Photon Cloud Name Server service which resolves a region's address.</summary>
    NameServer
}
