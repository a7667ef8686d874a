/*
 * Drives the Photon connection flow. Connect applies the send rates and connects with the
 * game-version settings. On reaching the master server or a lobby it joins a random room, and
 * creates an open, visible room of maxPlayers when none is free. A room join is reported through
 * onLocalJoinedRoom with true, and a failed connection, join or room creation with false. Leaving
 * is reported through onLocalLeftRoom. Destroying the object, pausing the app or quitting
 * disconnects.
 */
using UnityEngine;

public class PhotonManager : Photon.MonoBehaviour 
{
	public delegate	void OnPhotonManagerEvent(bool success);
	public OnPhotonManagerEvent onLocalJoinedRoom;
	public OnPhotonManagerEvent onLocalLeftRoom;

	private RoomOptions roomOptions;

	public int sendRate = 10;
	public int sendRateOnSerialize = 5;
	public byte maxPlayers = 4;

	public void Start() 
	{
		// With automatic lobby joining off, the random join starts from OnConnectedToMaster rather
		// than OnJoinedLobby.
		PhotonNetwork.autoJoinLobby = false;	
	}

	private void OnDestroy() 
	{
		PhotonNetwork.Disconnect();
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused) 
		{
			PhotonNetwork.Disconnect();
		}
	}

	private void OnApplicationQuit()
	{
		PhotonNetwork.Disconnect();
	}

	public void Connect()
	{
		// Rates are applied on every Connect, before connecting, so inspector changes take effect
		// on the next connection.
		PhotonNetwork.sendRate = sendRate;
		PhotonNetwork.sendRateOnSerialize = sendRateOnSerialize;
		PhotonNetwork.ConnectUsingSettings(AppConst.GetPhotonGameVersionSettings());
		PhotonNetwork.logLevel = PhotonLogLevel.Full;
	}

	public void OnConnectedToMaster()
	{
		PhotonNetwork.JoinRandomRoom();
	}

	public void OnJoinedLobby()
	{
		PhotonNetwork.JoinRandomRoom();
	}

	public void OnPhotonRandomJoinFailed()
	{
		roomOptions = new RoomOptions()
		{
			IsOpen = true, 
			MaxPlayers = maxPlayers, 
			IsVisible = true
		};

		// A null room name lets the server generate one.
		PhotonNetwork.CreateRoom(null, roomOptions, null);
	}

	public void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		if(onLocalJoinedRoom != null)
		{
			onLocalJoinedRoom(false);
		}
	}

	public void OnJoinedRoom()
	{
		if(onLocalJoinedRoom != null)
		{
			onLocalJoinedRoom(true);
		}
	}

	public void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		if(onLocalJoinedRoom != null)
		{
			onLocalJoinedRoom(false);
		}
	}

	public void OnPhotonMaxCccuReached()
	{
	}

	public void OnLeftRoom()
	{
		if(onLocalLeftRoom != null)
		{
			onLocalLeftRoom(true);
		}
	}

	public void LeaveRoom()
	{
		// This drops the whole Photon connection, not just the room, so Connect must run again
		// before another room can be joined.
		PhotonNetwork.Disconnect();
	}

	public void OnConnectedToPhoton()
	{
	}

	public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		if(onLocalJoinedRoom != null)
		{
			onLocalJoinedRoom(false);
		}
	}

	public void OnConnectionFail(DisconnectCause cause)
	{
		if(onLocalJoinedRoom != null)
		{
			onLocalJoinedRoom(false);
		}
	}
}
