// Stand-in for Photon PUN's plain types (classic API): RoomOptions, TypedLobby, DisconnectCause,
// CloudRegionCode (values run from 0 in name order, as callers index Enum.GetNames with them).
public class RoomOptions
{
	public bool IsOpen { get; set; } = true;
	public bool IsVisible { get; set; } = true;
	public byte MaxPlayers { get; set; }
}

public class TypedLobby
{
}

public enum DisconnectCause
{
}

public enum CloudRegionCode
{
	eu = 0,
	us = 1,
	asia = 2,
	jp = 3,
	au = 4,
	usw = 5,
	sa = 6,
	cae = 7,
	kr = 8,
	@in = 9,
	ru = 10,
	rue = 11,
	none = 12
}
