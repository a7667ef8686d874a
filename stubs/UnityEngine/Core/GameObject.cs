// Stand-in for the Unity engine's GameObject (UnityEngine): active state, components, lifecycle on activation.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool m_active = true;
		internal bool alive;          // false for loaded assets (prefabs) until instantiated
		internal int sceneHandle;     // meaningful on root objects

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool makeAlive)
		{
			m_name = name;
			components.Add(new Transform { gameObject = this });
			if (makeAlive)
			{
				alive = true;
				sceneHandle = SceneManager.GetActiveScene().handle;
				live.Add(this);
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		/// <summary>
		/// Any int is kept as the layer in this stub; Unity rejects layers outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored as the tag here, unlike Unity, which throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool CompareTag(string tag) { return this.tag == tag; }
		public Scene scene { get { return alive ? new Scene(transform.root.gameObject.sceneHandle) : default(Scene); } }

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			bool was = activeInHierarchy;
			m_active = value;
			if (!alive || destroyed || was == activeInHierarchy) return;
			if (value) Activate(); else Deactivate();
		}

		// Awake/OnEnable down the hierarchy (object just became active in hierarchy).
		internal void Activate()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb) mb.Wake();
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.m_active && activeInHierarchy) child.gameObject.Activate();
		}

		internal void Deactivate()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.SendDisable(); }
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.m_active) child.gameObject.Deactivate();
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			// Only m_Type0 of each RequireComponent is added in this stub; Unity also adds the
			// types named in m_Type1 and m_Type2.
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && !rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = AddComponentRaw(componentType);
			if (alive && c is MonoBehaviour mb && activeInHierarchy) mb.Wake();
			return c;
		}

		internal Component AddComponentRaw(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (alive && c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
			return c;
		}

		internal void MakeAlive()
		{
			alive = true;
			live.Add(this);
			foreach (Component c in components)
				if (c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
			foreach (Transform child in transform.children) child.gameObject.MakeAlive();
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, false); return l.ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray(); }

		public T GetComponentInParent<T>()
		{
			T[] all = GetComponentsInParent<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var l = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) t.gameObject.Collect(l, false, false);
			return l.ToArray();
		}

		void Collect<T>(List<T> l, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (!c.destroyed && c is T t) l.Add(t);
			if (children) foreach (Transform ch in transform.children) ch.gameObject.Collect(l, true, includeInactive);
		}

		// Destroy this object and its hierarchy now (OnDisable, OnDestroy raised).
		internal void DestroyTree(bool detach)
		{
			if (destroyed) return;
			if (alive && activeInHierarchy) Deactivate();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree(false);
			foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyComponent();
			if (detach && transform.parent != null) transform.parent.children.Remove(transform);
			transform.destroyed = true;
			destroyed = true;
			live.Remove(this);
		}
	}
}
