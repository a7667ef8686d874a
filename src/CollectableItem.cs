using UnityEngine;

/// <summary>
/// Represents a collectable item.
/// </summary>
[RequireComponent(typeof(Collider))]
public class CollectableItem : MonoBehaviour
{
	#region Fields

	#region Editor Fields

	/// <summary>
	/// Ids are compared by value within one group's saved list, so two items sharing an id in a
	/// group count as one pickup.
	/// </summary>
	[Tooltip("A unique id for this CollectableItem.\nCan be duplicated between different CollectableGroups but not in the same CollectableGroup.\nThis setting is used for tracking CollectableGroup status progression.")]
	public int id;

	#endregion

	#region Shadow Fields

	protected Collider coll;

	protected CollectableGroup group;

	protected float rotationSpeed;

	#endregion

	#endregion

	#region Methods

	/// <summary>
	/// Finds all the <see langword="class"/> dependencies.
	/// Sets the right <see cref="Component"/> settings.
	/// </summary>
	protected virtual void Awake()
	{
		coll = this.GetComponent<Collider>();
		// The pickup relies on OnTriggerEnter, which only fires while the collider is a trigger.
		coll.isTrigger = true;

		group = this.GetComponentInParent<CollectableGroup>();

		if (group == null)
		{
			// Every item needs a CollectableGroup on itself or a parent, since the rotation speed
			// and the pickup handling come from it.
			throw new System.Exception("CollectableGroup == null");
		}

		// Learn how fast the item should rotate.
		rotationSpeed = group.rotationSpeed;
	}

	/// <summary>
	/// Rotates the item around its own Y axis.
	/// </summary>
	protected virtual void Update()
	{
		// Multiplying on the right turns the item about its own local Y axis, scaled by frame time
		// so the speed is in degrees per second.
		this.transform.rotation *= Quaternion.Euler(0, rotationSpeed * Time.deltaTime, 0);
	}

	/// <summary>
	/// When another object enters this object's trigger area, for example, when the player collects a cherry.
	/// </summary>
	/// <param name="coll"><see cref="Collider"/> that was entering this object's <paramref name="coll"/> trigger. Could be the player, an enemy, or even this object itself.</param>
	protected virtual void OnTriggerEnter(Collider coll)
	{
		// Anyone listening?
		if (onPickUp != null)
		{
			// Tell whoever cares about this that I was touched. Give them my status, and the Collider that touched me.
			onPickUp(this, coll);
		}
	}

	#endregion

	#region DelegatesEvents

	/// <summary>
	/// Invoked when the <see cref="CollectableItem"/> gets picked up.
	/// </summary>
	/// <param name="item"><see cref="CollectableItem"/> that was picked up.</param>
	/// <param name="sender"><see cref="Collider"/> that collided with this <see cref="CollectableItem"/>.</param>
	public delegate void OnPickUp(CollectableItem item, Collider sender);

	/// <summary>
	/// Listeners notified when something enters this item's trigger.
	/// </summary>
	public OnPickUp onPickUp;

	#endregion
}
