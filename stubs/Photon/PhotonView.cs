// Stand-in for Photon PUN's PhotonView, PhotonTargets, PunRPC and PhotonMessageInfo (classic API).
// A view is this client's (isMine) when PhotonNetwork.Instantiate made it. An RPC runs the [PunRPC]
// method by name on this GameObject's MonoBehaviours for the targets that include this client; as no
// other client is in the local room, RPCs to others reach no one.
using System;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, OthersBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public struct PhotonMessageInfo
{
}

public class PhotonView : MonoBehaviour
{
	public int viewID { get; set; }

	public bool isMine { get; internal set; }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.connected)
		{
			Debug.LogError("Could not execute RPC " + methodName + ". Cannot send messages when not connected.");
			return;
		}
		// This client is the master of the room it made; everyone else is nobody.
		if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered || (target == PhotonTargets.MasterClient && !PhotonNetwork.inRoom))
		{
			return;
		}
		bool found = false;
		foreach (MonoBehaviour mono in GetComponents<MonoBehaviour>())
		{
			found |= PhotonNetwork.Invoke(mono, methodName, parameters, typeof(PunRPC));
		}
		if (!found)
		{
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute!");
		}
	}
}
