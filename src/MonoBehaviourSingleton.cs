/*
 * Finds or creates the single live component of type T and caches it in a static field shared
 * across all uses of the same T. Subclasses register with SetInstance, which destroys any second
 * component, and OnDestroy clears the cache only when the kept instance goes away.
 */
using UnityEngine;

#region MonoBehaviourSingleton<T>

/// MonoBehaviourSingleton is deletable if only one present. 
/// If more avaiable, the addtional components are deleted
public abstract class MonoBehaviourSingleton<T> : MonoBehaviour
where T : MonoBehaviour
{
	protected static T _instance;

	protected MonoBehaviourSingleton() : base() {}

	public static T instance {
		get { 
			return GetInstance(false);
        }
	}
	
	/// <summary>
	/// Looks up the scene first; with forceInstanciate it creates a new GameObject named after T,
	/// otherwise it logs an error and returns null.
	/// </summary>
	protected static T GetInstance(bool forceInstanciate)
	{
		if (_instance == null)
		{
			_instance = GameObject.FindObjectOfType(typeof(T)) as T;
			
			if (_instance == null)
			{
				if (forceInstanciate) {
					GameObject obj = new GameObject();
					_instance = obj.AddComponent(typeof(T)) as T;
					obj.name = typeof(T).ToString();
					obj.transform.SetAsLastSibling();
				} else {
					Debug.LogError("There needs to be one active MyClass script on a GameObject in your scene.");
				}
			}
		}
		
		return _instance;
	}

	public static bool instantiated {
		// Goes through instance, so a missing object also logs an error.
		get { return instance != null; }
	}

	public static void TryAddToScene() {
		GetInstance(true);
	}

	public static bool isDestroyed
	{
		get;
		protected set;
	}
	
	protected void SetInstance(T obj)
	{
		if (_instance != null && _instance != obj) {
		    // Destroys only the duplicate component, not its GameObject.
		    Destroy(obj);
		    return;
		}
		
		if (_instance != obj) {
		    _instance = obj;
		}
		
		isDestroyed = false;
	}
	protected virtual void OnDestroy()
	{
		// A destroyed duplicate leaves the kept instance in place.
		if (_instance != null && _instance != this) {
		    return;
		}
		_instance = null;
		isDestroyed = true;
	}
}

#endregion
