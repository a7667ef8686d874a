// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine): messages, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>() { return gameObject.GetComponentsInParent<T>(); }

		internal virtual void DestroyComponent()
		{
			if (destroyed) return;
			gameObject.components.Remove(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb && gameObject.alive && gameObject.activeInHierarchy && !destroyed)
				{
					if (value) mb.Wake(); else mb.SendDisable();
				}
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enableSent, started;

		public MonoBehaviour() { }

		// Awake once, then OnEnable if enabled (object active in hierarchy).
		internal void Wake()
		{
			if (!awoken) { awoken = true; Send("Awake"); }
			if (m_enabled && !enableSent && !destroyed && gameObject.activeInHierarchy) { enableSent = true; Send("OnEnable"); }
		}
		internal void SendDisable()
		{
			if (!enableSent) return;
			enableSent = false;
			Send("OnDisable");
		}
		internal override void DestroyComponent()
		{
			if (destroyed) return;
			StopAllCoroutines();
			SendDisable();
			if (awoken) Send("OnDestroy");
			base.DestroyComponent();
			EngineLoop.behaviours.Remove(this);
		}

		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo FindMessage(Type type, string name)
		{
			var key = (type, name);
			if (messages.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
			messages[key] = m;
			return m;
		}

		// Calls a message by name; exceptions are printed and swallowed as the engine does.
		internal object Send(string name, params object[] args)
		{
			MethodInfo m = FindMessage(GetType(), name);
			if (m == null) return null;
			try
			{
				object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : args.Length > 0 ? args : new object[] { null });
				if (r is IEnumerator e && m.ReturnType == typeof(IEnumerator)) return StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			return null;
		}

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// A null routine gives null in this stub, unlike Unity, which throws a
			// NullReferenceException.
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy || destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			EngineLoop.coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(Coroutine routine)
		{
			// A null routine is ignored here, unlike Unity, which throws a NullReferenceException.
			if (routine != null && routine.owner == this) routine.done = true;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in EngineLoop.coroutines) if (c.owner == this) c.done = true;
		}
	}
}
