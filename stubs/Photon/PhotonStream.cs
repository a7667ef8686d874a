// Stand-in for Photon PUN's PhotonStream: a writing stream keeps what is sent in order (ToArray);
// a reading stream built on such data hands the values back in the same order.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
	readonly bool write;
	readonly List<object> writeData = new List<object>();
	readonly object[] readData;
	int currentItem;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		readData = incomingData ?? new object[0];
	}

	public bool isWriting
	{
		get { return write; }
	}

	public object[] ToArray()
	{
		return write ? writeData.ToArray() : readData;
	}

	public void Serialize(ref Vector3 obj)
	{
		Serialize<Vector3>(ref obj);
	}

	public void Serialize(ref Quaternion obj)
	{
		Serialize<Quaternion>(ref obj);
	}

	public void Serialize(ref float obj)
	{
		Serialize<float>(ref obj);
	}

	void Serialize<T>(ref T obj)
	{
		if (write)
		{
			writeData.Add(obj);
		}
		else if (currentItem < readData.Length)
		{
			obj = (T)readData[currentItem++];
		}
	}
}
