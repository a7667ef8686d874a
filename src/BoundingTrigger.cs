using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A trigger volume at the edge of the playable world; it reports every collider that enters,
/// stays in or leaves it.
/// </summary>
public class BoundingTrigger : MonoBehaviour {

	public enum Type {
		Enter,
		Stay,
		Exit
	}

	[Serializable]
	public class BoundingTriggerEvent : UnityEvent<BoundingTrigger, Type, Collider> { }

	public BoundingTriggerEvent onTrigger = new BoundingTriggerEvent();

	void OnTriggerEnter(Collider other) {
		onTrigger.Invoke(this, Type.Enter, other);
	}

	void OnTriggerStay(Collider other) {
		onTrigger.Invoke(this, Type.Stay, other);
	}

	void OnTriggerExit(Collider other) {
		onTrigger.Invoke(this, Type.Exit, other);
	}
}
