using System;
using System.Threading.Tasks;
using UnityEngine;
using Firebase.Database;
using Firebase.Messaging;

/// <summary>
/// Reads nodes of the Realtime Database and keeps the push topic subscriptions.
/// </summary>
public static class FirebaseManager {

	/// <summary>
	/// Always calls back with a usable data object: a new one when the node is missing or the read
	/// fails.
	/// </summary>
	public static void GetData<T>(string path, Action<T, bool, bool> callback) where T : new() {
		Debugger.Log("FirebaseManager :: GetData :: {0}", path);
		Task<DataSnapshot> task = FirebaseDatabase.DefaultInstance.GetReference(path).GetValueAsync();
		if (task.IsCompleted) {
			OnGetData(task, callback);
		} else {
			task.ContinueWith(t => OnGetData(t, callback));
		}
	}

	static void OnGetData<T>(Task<DataSnapshot> task, Action<T, bool, bool> callback) where T : new() {
		T data = default(T);
		bool success = !task.IsFaulted && !task.IsCanceled;
		bool exists = success && task.Result.Exists;
		if (exists) {
			try {
				data = JsonUtility.FromJson<T>(task.Result.GetRawJsonValue());
			} catch (Exception e) {
				Debugger.LogError(e);
				success = false;
			}
		}
		if (data == null) {
			data = new T();
		}
		callback(data, success, exists);
	}

	public static void SubscribeToTopic(string topic) {
		Debugger.Log("FirebaseManager :: SubscribeToTopic :: {0}", topic);
		FirebaseMessaging.Subscribe(topic);
	}

	public static void UnsubscribeToTopic(string topic) {
		Debugger.Log("FirebaseManager :: UnsubscribeToTopic :: {0}", topic);
		FirebaseMessaging.Unsubscribe(topic);
	}
}
