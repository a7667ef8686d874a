// Stand-in for the Unity engine's player loop, Time, coroutines and yield instructions (UnityEngine).
// EngineLoop.Frame is the stand-in-only entry that plays one frame of the engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();

		/// <summary>Stand-in only: set once Application.Quit was called.</summary>
		public static bool quitRequested { get; internal set; }

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy; }

		/// <summary>Stand-in only: plays one frame of the engine loop.</summary>
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			SceneManagement.SceneManager.Tick();

			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour mb in snapshot)
				if (!mb.started && mb.awoken && Runs(mb)) { mb.started = true; mb.Send("Start"); }
			// FixedUpdate runs exactly once per frame whatever deltaTime is, and Time.deltaTime
			// keeps the frame's value inside it; Unity runs it as many times as fixed steps of
			// fixedDeltaTime fit into the elapsed time, and reports fixedDeltaTime there.
			foreach (MonoBehaviour mb in snapshot) if (mb.started && Runs(mb)) mb.Send("FixedUpdate");
			foreach (MonoBehaviour mb in snapshot) if (mb.started && Runs(mb)) mb.Send("Update");

			foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.Ready()) c.Step();
			coroutines.RemoveAll(c => c.done);

			foreach (MonoBehaviour mb in snapshot) if (mb.started && Runs(mb)) mb.Send("LateUpdate");

			for (int n = 0; n < 100; n++)
			{
				var due = pendingDestroys.FindAll(p => p.Value <= Time.time);
				if (due.Count == 0) break;
				pendingDestroys.RemoveAll(p => p.Value <= Time.time);
				foreach (var p in due) Object.DestroyNow(p.Key);
			}
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed) mb.Send("OnApplicationQuit");
			quitRequested = true;
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// This is the sum of the deltaTime values passed to Frame, not wall-clock time as in
		/// Unity, so WaitForSecondsRealtime also waits on those values.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		/// <summary>
		/// This is fixed at 0.02 with no setter, unlike Unity, where it can be set.
		/// </summary>
		public static float fixedDeltaTime { get; } = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeTime;
		internal int frame;
		internal bool done;

		internal Coroutine() { }

		internal bool Ready()
		{
			if (owner.destroyed) { done = true; return false; }
			if (wait is WaitForSeconds) return Time.time >= resumeTime;
			if (wait is AsyncOperation op) return op.isDone;
			if (wait is Coroutine c) return c.done;
			return Time.frameCount > frame;
		}

		// Runs until the next yield; nested IEnumerators (and custom yield instructions) run inline.
		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator e2) { stack.Push(e2); continue; }
				wait = y;
				frame = Time.frameCount;
				if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				return;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
