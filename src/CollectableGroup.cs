using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Manages a collection of <see cref="CollectableItem">items</see> and notifies other <see cref="Component">components</see> about the status of the collection.
/// </summary>
public class CollectableGroup : MonoBehaviour
{
	#region Fields

	#region Editor Fields

	[Tooltip("A unique identifier for this CollectableGroup.\nOnly one can exist.\nThis setting is used for tracking CollectableGroup status progression.")]
	public CollectableGroupId collectableGroupId;

	[Tooltip("Who is allowed to collect anything in this group.")]
	public Transform collector;

	[Tooltip("The speed of the rotation applied to each collectable item. Angles per second.")]
	public float rotationSpeed = 120f;

	[Tooltip("Whenever any CollectableItem gets picked up.")]
	public CollectableGroupEvent onPickUp;

	[Tooltip("Whenever all CollectableItems get picked up for the first time.")]
	public CollectableGroupEvent onDone;

	#endregion

	#region Shadow Fields

	private System.Collections.Generic.List<CollectableItem> items;

	private AudioSource pickupSound;

	#endregion

	#region Private Variables

	private PlayerPrefsCollectableGroup ppCollectableGroup;

	#endregion

	#endregion

	#region Methods

	/// <summary>
	/// Initializes everything.
	/// </summary>
	private void Awake()
	{
		// Get all the CollectableItems that this gameObject owns.
		items = new System.Collections.Generic.List<CollectableItem>(this.GetComponentsInChildren<CollectableItem>());
		// Get the component that is responsible for playing the sound of pickup.
		pickupSound = this.GetComponent<AudioSource>();

		if (pickupSound != null)
		{
			// We want to design how the pickup sound will exactly be played.
			pickupSound.playOnAwake = false;
		}

		// Get the latest status of this CollectableGroup.
		LoadPlayerPrefs();

		// A group once marked done is destroyed on every later load, even if more items are added
		// to the scene afterwards.
		if (!ppCollectableGroup.isDone)
		{
			// Update the total number of items.
			if (ppCollectableGroup.totalItems != items.Count)
			{
				// The stored total follows the scene's child count while unfinished, so adding or
				// removing items in the scene changes the reported total on the next load.
				ppCollectableGroup.totalItems = items.Count;
			}

			for (int i = 0; i < items.Count; i++)
			{
				// Destroy all the CollectableItems that have already been collected.
				if (ppCollectableGroup.Exists(items[i].id))
				{
					// Destroy is deferred to the end of the frame, so the item must also leave the
					// list here or it would still be subscribed in OnEnable.
					Destroy(items[i].gameObject);
					// Removing while iterating forward shifts the next item into slot i, so i is
					// stepped back to avoid skipping it.
					items.RemoveAt(i);
					i--;
				}
			}
		}
		else
		{
			// If all items have already been picked up at least once, destroy this CollectableGroup as it's no longer needed.
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Handles all subscriptions to events or things that are allowed to poll the status of this CollectableGroup.
	/// </summary>
	private void OnEnable()
	{
		// Only items still in the list are subscribed; items removed in Awake never raise pickups
		// for this group.
		foreach (CollectableItem item in items)
		{
			item.onPickUp += Item_OnPickUp;
		}
	}

	/// <summary>
	/// Handles all unsubscriptions to events or things that were previously allowed to poll the status of this CollectableGroup.
	/// </summary>
	private void OnDisable()
	{
		foreach (CollectableItem item in items)
		{
			item.onPickUp -= Item_OnPickUp;
		}
	}

	/// <summary>
	/// When an item gets picked up.
	/// </summary>
	/// <param name="item"><see cref="CollectableItem"/> that was picked up.</param>
	/// <param name="sender"><see cref="Collider"/> of whoever collected the item.</param>
	private void Item_OnPickUp(CollectableItem item, Collider sender)
	{
		// The collider's own transform and all its parents are checked, so a child collider of the
		// collector counts as the collector.
		Transform[] collectors = sender.GetComponentsInParent<Transform>();

		foreach (Transform transform in collectors)
		{
			// If the thing that collected the item, is the collector we are interested in.
			if (transform == collector)
			{
				// Add ignores ids already stored, so a second trigger from the same item cannot
				// inflate the count.
				ppCollectableGroup.Add(item.id);
				// The item leaves the list before the check below, so the count reaches zero
				// exactly when the last item is taken.
				items.Remove(item);

				if (onPickUp != null)
				{
					onPickUp.Invoke(this, item);
				}

				// No longer needed. We have already got it.
				Destroy(item.gameObject);

				// If it's the last item.
				if (items.Count == 0)
				{
					ppCollectableGroup.isDone = true;
				}

				// Progress is saved before onDone runs, so listeners that query
				// GetCollectableGroupStatus already see the group as done.
				SavePlayerPrefs();

				// If all items of this group have been picked up.
				if (ppCollectableGroup.isDone && onDone != null)
				{
					onDone.Invoke(this, item);
				}

				// If any clip related to pickup is set, and the sound is not already being played.
				if (pickupSound != null && !pickupSound.isPlaying)
				{
					// New item(s) were picked up.
					if (ppCollectableGroup.isDone)
					{
						// Play a cool "done" sound.
						pickupSound.pitch = 0.5f;
					}

					// If a clip is still playing, a pickup makes no sound, including the final one
					// with its lowered pitch.
					pickupSound.Play();
				}

				// One match is enough; stopping here keeps a single pickup from being recorded and
				// announced twice.
				break;
			}
		}
	}

	/// <summary>
	/// Loads the latest status of this CollectableGroup.
	/// </summary>
	private void LoadPlayerPrefs()
	{
		// The key comes from the enum name, so renaming an enum member loses the saved progress
		// for that group.
		ppCollectableGroup = PlayerPrefsHelper.GetObject(PlayerPrefsObjectBase<PlayerPrefsObject>.FormatKey(collectableGroupId.ToString()), new PlayerPrefsCollectableGroup());
	}

	/// <summary>
	/// Saves the changes that have been made to this CollectableGroup.
	/// </summary>
	private void SavePlayerPrefs()
	{
		PlayerPrefsHelper.SetObject(PlayerPrefsObjectBase<PlayerPrefsObject>.FormatKey(collectableGroupId.ToString()), ppCollectableGroup);
	}

	/// <summary>
	/// Gets the latest status of a <see cref="CollectableGroup"/>.
	/// </summary>
	/// <param name="collectableGroupId">The <see cref="System.Enum"/> <see cref="CollectableGroupId">ID</see> of the <see cref="CollectableGroup">group</see> to inspect.</param>
	/// <param name="remainingItems">The amount of items that are left to be picked up.</param>
	/// <param name="totalItems">The total number of items the group contains.</param>
	/// <param name="isDone">Whether all items have been picked up at least once.</param>
	public static void GetCollectableGroupStatus(CollectableGroupId collectableGroupId, out int remainingItems, out int totalItems, out bool isDone)
	{
		PlayerPrefsCollectableGroup pp = PlayerPrefsHelper.GetObject(PlayerPrefsObjectBase<PlayerPrefsObject>.FormatKey(collectableGroupId.ToString()), new PlayerPrefsCollectableGroup());

		isDone = pp.isDone;

		// A finished group has no items left to pick up.
		if (pp.isDone)
		{
			totalItems = pp.totalItems;
			remainingItems = 0;
		}
		else
		{
			totalItems = pp.totalItems;
			// Clamped so stale saved ids cannot push the result below zero, e.g. 5 total with 7
			// stored ids gives 0.
			remainingItems = Mathf.Clamp(totalItems - pp.pickedUpItems.Count, 0, totalItems);
		}
	}

	#endregion

	#region Extra

	/// <summary>
	/// A <see cref="UnityEvent"/> that takes a <see cref="CollectableGroup"/> (the instigator) and a <see cref="CollectableItem"/> (the sender).
	/// </summary>
	[System.Serializable]
	public class CollectableGroupEvent : UnityEvent<CollectableGroup, CollectableItem> { }

	/// <summary>
	/// An <see cref="System.Enum"/> that represents the ID of a <see cref="CollectableGroup"/>.
	/// </summary>
	[System.Flags]
	public enum CollectableGroupId
	{
		/// <summary>
		/// Values run 0 to 6 under the Flags attribute, so 0 means no flags and combined values
		/// overlap; compare members by equality only.
		/// </summary>
		CollectableGroup_0,
		CollectableGroup_1,
		CollectableGroup_2,
		CollectableGroup_3,
		CollectableGroup_4,
		CollectableGroup_5,
		CollectableGroup_6
	}

	/// <summary>
	/// A container for saving data to <see cref="PlayerPrefs"/>.
	/// </summary>
	[System.Serializable]
	private class PlayerPrefsCollectableGroup
	{
		#region Fields

		/// <summary>
		/// Does the <see cref="CollectableGroup"/> have all <see cref="CollectableGroup.items"/> picked up once?
		/// </summary>
		public bool isDone;

		/// <summary>
		/// Keeps track of all the <see cref="CollectableItem"/>s that have been picked up.
		/// </summary>
		public System.Collections.Generic.List<int> pickedUpItems = new System.Collections.Generic.List<int>();

		/// <summary>
		/// Keeps track of how many <see cref="CollectableItem"/>s the <see cref="CollectableGroup"/> has.
		/// </summary>
		public int totalItems;

		#endregion

		#region Methods

		/// <summary>
		/// Adds the specified <paramref name="id"/> to the <see cref="pickedUpItems"/> list.
		/// </summary>
		/// <param name="id"><see cref="CollectableItem.id"/> of the <see cref="CollectableItem"/> that was picked up.</param>
		public virtual void Add(int id)
		{
			// If the id is not in the pickedUpItems list.
			if (!Exists(id))
			{
				pickedUpItems.Add(id);
			}
		}

		/// <summary>
		/// Returns true if the specified <paramref name="id"/> is in the <see cref="pickedUpItems"/> list.
		/// </summary>
		/// <param name="id"><see cref="CollectableItem.id"/> to check for existance.</param>
		/// <returns>True if the id exists in <see cref="pickedUpItems"/>.</returns>
		public virtual bool Exists(int id)
		{
			return pickedUpItems.Exists(i => i == id);
		}

		#endregion
	}

	#endregion
}
