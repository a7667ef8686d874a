// Stand-in for Photon PUN's PhotonNetwork (classic API): no game server is rebuilt, so it plays a local
// one. Requests are answered over the next frames (one step per frame, driven by a hidden
// DontDestroyOnLoad PhotonHandler) and PUN's callbacks are sent by name to the live MonoBehaviours.
// The local server has no open room to join at random; a created room holds this client only.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
	const string BestRegionPrefsKey = "PUNCloudBestRegion";
	const CloudRegionCode LocalRegion = CloudRegionCode.eu;
	const int MaxViewIds = 1000;

	static readonly Queue<Action> steps = new Queue<Action>();
	static PhotonHandler handler;
	static int lastViewId = MaxViewIds;

	public static bool autoJoinLobby = true;
	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;
	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;

	public static ConnectionState connectionState { get; private set; }

	public static bool connected
	{
		get { return connectionState == ConnectionState.Connected; }
	}

	public static bool inRoom { get; private set; }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connectionState != ConnectionState.Disconnected)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + connectionState);
			return false;
		}
		connectionState = ConnectionState.Connecting;
		Enqueue(() =>
		{
			connectionState = ConnectionState.Connected;
			PlayerPrefs.SetString(BestRegionPrefsKey, LocalRegion.ToString());
			SendMonoMessage("OnConnectedToPhoton");
			Enqueue(() => SendMonoMessage(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster"));
		});
		return true;
	}

	public static bool JoinRandomRoom()
	{
		if (!connected || inRoom)
		{
			Debug.LogError("JoinRandomRoom failed. Client is not on the master server or already in a room. State: " + connectionState);
			return false;
		}
		// No room is open on the local server.
		Enqueue(() => SendMonoMessage("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" }));
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connected || inRoom)
		{
			Debug.LogError("CreateRoom failed. Client is not on the master server or already in a room. State: " + connectionState);
			return false;
		}
		Enqueue(() =>
		{
			inRoom = true;
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static void Disconnect()
	{
		if (connectionState == ConnectionState.Disconnected)
		{
			return;
		}
		steps.Clear();
		connectionState = ConnectionState.Disconnecting;
		Enqueue(() =>
		{
			connectionState = ConnectionState.Disconnected;
			if (inRoom)
			{
				inRoom = false;
				SendMonoMessage("OnLeftRoom");
			}
		});
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		if (!inRoom)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. State: " + connectionState);
			return null;
		}
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
		PhotonView[] views = go.GetComponentsInChildren<PhotonView>(true);
		foreach (PhotonView view in views)
		{
			view.viewID = ++lastViewId;
			view.isMine = true;
		}
		PhotonMessageInfo info = new PhotonMessageInfo();
		foreach (MonoBehaviour mono in go.GetComponents<MonoBehaviour>())
		{
			Invoke(mono, "OnPhotonInstantiate", new object[] { info });
		}
		return go;
	}

	internal static void RunNextStep()
	{
		if (steps.Count > 0)
		{
			steps.Dequeue()();
		}
	}

	static void Enqueue(Action step)
	{
		if (handler == null)
		{
			GameObject go = new GameObject("PhotonMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			handler = go.AddComponent<PhotonHandler>();
		}
		steps.Enqueue(step);
	}

	// Sends a PUN callback to every live MonoBehaviour that has a method of that name (as Unity's
	// SendMessage: the method may also take no parameters).
	static void SendMonoMessage(string methodName, params object[] parameters)
	{
		foreach (MonoBehaviour mono in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (mono != null)
			{
				Invoke(mono, methodName, parameters);
			}
		}
	}

	internal static bool Invoke(MonoBehaviour target, string methodName, object[] parameters, Type requiredAttribute = null)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (MethodInfo method in type.GetMethods(flags))
			{
				if (method.Name != methodName || (requiredAttribute != null && !method.IsDefined(requiredAttribute, true)))
				{
					continue;
				}
				int count = method.GetParameters().Length;
				if (count == parameters.Length || count == 0)
				{
					method.Invoke(target, count == 0 ? null : parameters);
					return true;
				}
			}
		}
		return false;
	}
}

// Stand-in for PUN's PhotonHandler: the hidden object whose Update lets the local server answer.
public class PhotonHandler : MonoBehaviour
{
	void Update()
	{
		PhotonNetwork.RunNextStep();
	}
}
