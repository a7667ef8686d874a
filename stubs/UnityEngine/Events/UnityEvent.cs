// Stand-in for the Unity engine's UnityEngine.Events: UnityAction delegates and UnityEvent with 0-3 arguments.
// Runtime listeners only (no persistent Inspector calls); Invoke calls them in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Made on first use: copies made without running the constructor start with none.
		[NonSerialized]
		List<Delegate> listeners;

		protected void AddCall(Delegate call)
		{
			if (listeners == null)
				listeners = new List<Delegate>();
			listeners.Add(call);
		}

		protected void RemoveCall(Delegate call)
		{
			if (listeners != null)
				listeners.RemoveAll(d => d.Equals(call));
		}

		// A copy, so listeners added or removed while invoking take effect next time.
		protected List<Delegate> GetCalls() { return listeners != null ? new List<Delegate>(listeners) : new List<Delegate>(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			foreach (Delegate call in GetCalls())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in GetCalls())
				((UnityAction<T0>)call)(arg0);
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate call in GetCalls())
				((UnityAction<T0, T1>)call)(arg0, arg1);
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }

		public void Invoke(T0 arg0, T1 arg1, T2 arg2)
		{
			foreach (Delegate call in GetCalls())
				((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
		}
	}
}
