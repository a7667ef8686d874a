// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): scenes start empty;
// loads take effect during the next frames, as in the engine.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly int handle;
		internal Scene(int handle) { this.handle = handle; }

		SceneManager.Data data { get { return SceneManager.Get(handle); } }
		public string name { get { return data?.name; } }
		public bool isLoaded { get { return data != null && data.loaded; } }
		public GameObject[] GetRootGameObjects()
		{
			var l = new List<GameObject>();
			foreach (GameObject go in GameObject.live)
				if (!go.destroyed && go.transform.parent == null && go.sceneHandle == handle) l.Add(go);
			return l.ToArray();
		}

		public static bool operator ==(Scene lhs, Scene rhs) { return lhs.handle == rhs.handle; }
		public static bool operator !=(Scene lhs, Scene rhs) { return lhs.handle != rhs.handle; }
		public override bool Equals(object other) { return other is Scene s && s.handle == handle; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		internal class Data { public int handle; public string name; public bool loaded; }
		class Op { public AsyncOperation op; public string name; public LoadSceneMode mode; public Scene unload; public bool isUnload; }

		internal const int DontDestroyHandle = -1;
		static readonly List<Data> scenes = new List<Data>
		{
			new Data { handle = DontDestroyHandle, name = "DontDestroyOnLoad", loaded = true },
			new Data { handle = 1, name = "Boot", loaded = true },
		};
		static readonly List<Op> queue = new List<Op>();
		static int active = 1, nextHandle = 2;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		internal static Data Get(int handle) { return scenes.Find(d => d.handle == handle); }

		public static Scene GetActiveScene() { return new Scene(active); }
		public static Scene GetSceneByName(string name)
		{
			Data d = scenes.Find(s => s.loaded && s.name == name && s.handle != DontDestroyHandle);
			return new Scene(d != null ? d.handle : 0);
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = LoadSceneAsync(sceneName, mode);
			op.progress = 0.9f;
		}
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			queue.Add(new Op { op = op, name = sceneName, mode = mode });
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			// This stub lets any loaded scene be queued for unload, including the last one, which
			// can leave no active scene (handle 0), whereas Unity refuses to unload the last
			// loaded scene.
			if (!scene.isLoaded) return null;
			var op = new AsyncOperation();
			queue.Add(new Op { op = op, unload = scene, isUnload = true });
			return op;
		}

		// Called at the start of each frame by EngineLoop.
		internal static void Tick()
		{
			while (queue.Count > 0)
			{
				Op o = queue[0];
				if (!o.isUnload && o.op.progress < 0.9f)
				{
					o.op.progress = System.Math.Min(0.9f, o.op.progress + 0.3f);
					return;
				}
				if (!o.isUnload && !o.op.allowSceneActivation) return;
				queue.RemoveAt(0);
				if (o.isUnload) Unload(o.unload.handle);
				else Activate(o.name, o.mode);
				o.op.progress = 1f;
				o.op.isDone = true;
			}
		}

		static void Activate(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (Data d in scenes.ToArray())
					if (d.loaded && d.handle != DontDestroyHandle) Unload(d.handle);
			// Any name is accepted here and gives a new empty scene, whereas Unity logs an error
			// and loads nothing for a scene that is not in the build settings.
			var data = new Data { handle = nextHandle++, name = name, loaded = true };
			scenes.Add(data);
			if (mode == LoadSceneMode.Single) active = data.handle;
			Raise(() => sceneLoaded?.Invoke(new Scene(data.handle), mode));
		}

		static void Raise(System.Action a)
		{
			try { a(); }
			catch (System.Exception e) { Debug.LogException(e); }
		}

		static void Unload(int handle)
		{
			Data d = Get(handle);
			if (d == null || !d.loaded) return;
			foreach (GameObject go in new Scene(handle).GetRootGameObjects()) Object.DestroyNow(go);
			d.loaded = false;
			if (active == handle)
			{
				Data next = scenes.Find(s => s.loaded && s.handle != DontDestroyHandle);
				active = next != null ? next.handle : 0;
			}
			Raise(() => sceneUnloaded?.Invoke(new Scene(handle)));
		}
	}
}
