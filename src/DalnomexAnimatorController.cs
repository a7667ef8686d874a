/*
 * Captures the Animator's root motion each time OnAnimatorMove runs, stores the deltas and root
 * pose in read-only properties, then raises onMove so listeners can apply them. speedMultiplier
 * reads and writes an Animator float parameter through a cached hash.
 */
using UnityEngine;
using UnityEngine.Events;

public class DalnomexAnimatorController : MonoBehaviour
{
	public AnimatorControllerEvent onMove;
	public float animatorSpeed = 1f;
	public Animator animator;

	public float speedMultiplier
	{
		get { return animator.GetFloat(speedMultiplierHash); }
		set { animator.SetFloat(speedMultiplierHash, value); }
	}

	/// <summary>
	/// Hashing the parameter name once avoids a string lookup on every get or set of
	/// speedMultiplier.
	/// </summary>
	private int speedMultiplierHash = Animator.StringToHash("speedMultiplier");

	public Vector3 deltaPosition { get; private set; }
	public Quaternion deltaRotation { get; private set; }
	public Vector3 rootPosition { get; private set; }
	public Quaternion rootRotation { get; private set; }
	protected Transform tr { get; set; }

	protected virtual void Start()
	{
		tr = GetComponent<Transform>();
		animator.speed = animatorSpeed;
	}

	protected virtual void OnAnimatorMove()
	{
		deltaPosition = animator.deltaPosition;
		deltaRotation = animator.deltaRotation;
		rootPosition = animator.rootPosition;
		rootRotation = animator.rootRotation;

		// Raised only after all four values are stored, so listeners read one consistent frame.
		onMove.Invoke();
	}

	[System.Serializable]
	public class AnimatorControllerEvent : UnityEvent { }
}
