/// <summary>
/// Lobby types available in Photon's lobby feature.
/// </summary>
public enum LobbyType : byte
{
    Default = 0,

    /// <summary>
    /// Value 1 is not defined; the byte values skip from 0 to 2.
    /// </summary>
    SqlLobby = 2,

    AsyncRandomLobby = 3
}
