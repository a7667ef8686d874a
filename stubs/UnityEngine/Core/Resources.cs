// Stand-in for the Unity engine's Resources and TextAsset (UnityEngine): reads the shipped Resources/ folder
// (prefabs as JSON files, text assets as .json/.txt files, sprites as .png files). Loaded prefabs are assets: not alive until instantiated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string m_text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_text = text; }
		public string text { get { return m_text; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Pick(LoadAsset(path, typeof(T) == typeof(TextAsset)), typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) { return Pick(LoadAsset(path, systemTypeInstance == typeof(TextAsset)), systemTypeInstance); }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var l = new List<T>();
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return l.ToArray();
			var files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			var seen = new HashSet<string>();
			foreach (string f in files)
			{
				string ext = Path.GetExtension(f);
				if (ext != ".prefab" && ext != ".json" && ext != ".txt" && ext != ".png") continue;
				string rel = Path.GetRelativePath(Root, f);
				rel = rel.Substring(0, rel.Length - ext.Length).Replace('\\', '/');
				if (seen.Add(rel) && Load(rel, typeof(T)) is T asset) l.Add(asset);
			}
			return l.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in new List<KeyValuePair<string, Object>>(cache))
				if (ReferenceEquals(kv.Value, assetToUnload)) cache.Remove(kv.Key);
		}
		/// <summary>
		/// This stub reports an already finished operation and frees nothing, whereas Unity unloads
		/// unreferenced assets asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

		static Object Pick(Object asset, Type t)
		{
			if (asset == null || t.IsInstanceOfType(asset)) return asset;
			return asset is GameObject go && typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
		}

		static Object LoadAsset(string path, bool text)
		{
			string key = (text ? "t:" : "p:") + path;
			if (cache.TryGetValue(key, out Object o) && o) return o;
			string file = Path.Combine(Root, path);
			o = null;
			if (!text && File.Exists(file + ".prefab")) o = Prefab.Load(File.ReadAllText(file + ".prefab"), Path.GetFileName(path));
			else if (File.Exists(file + ".json")) o = new TextAsset(File.ReadAllText(file + ".json"));
			else if (File.Exists(file + ".txt")) o = new TextAsset(File.ReadAllText(file + ".txt"));
			else if (!text && File.Exists(file + ".png")) o = new Sprite();
			if (o is TextAsset || o is Sprite) o.m_name = Path.GetFileName(path);
			if (o != null) cache[key] = o;
			return o;
		}
	}

	// Reads the prefab JSON format (README.md, Data) into an asset GameObject hierarchy.
	internal static class Prefab
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		internal static GameObject Load(string json, string name)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				var fields = new List<KeyValuePair<Component, JsonElement>>();
				GameObject root = Build(doc.RootElement, null, fields, name);
				Func<string, Type, object> resolve = (path, t) => Resolve(root, path, t);
				// No component's ISerializationCallbackReceiver.OnAfterDeserialize is called after
				// these prefab fields are read, whereas Unity calls it when it deserializes loaded
				// assets.
				foreach (var f in fields) Ser.ReadFields(f.Value, f.Key, resolve, false);
				return root;
			}
		}

		static object Resolve(GameObject root, string path, Type t)
		{
			Transform tr = path == "" ? root.transform : root.transform.Find(path);
			if (tr == null) return null;
			if (t == typeof(GameObject)) return tr.gameObject;
			return typeof(Component).IsAssignableFrom(t) ? tr.gameObject.GetComponent(t) : null;
		}

		static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			t = typeof(Object).Assembly.GetType(name);
			if (t == null)
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) if ((t = a.GetType(name)) != null) break;
			return types[name] = t;
		}

		static float[] Vec(JsonElement e, string name, float d)
		{
			var v = new[] { d, d, d };
			if (e.TryGetProperty(name, out JsonElement a)) for (int i = 0; i < 3 && i < a.GetArrayLength(); i++) v[i] = a[i].GetSingle();
			return v;
		}

		static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> fields, string defaultName)
		{
			var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName, false);
			if (e.TryGetProperty("active", out JsonElement act)) go.m_active = act.GetBoolean();
			if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
			if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
			if (parent != null) { go.transform.m_parent = parent; parent.children.Add(go.transform); }
			var auto = new List<Component>();
			if (e.TryGetProperty("components", out JsonElement comps))
				foreach (JsonElement c in comps.EnumerateArray())
				{
					string typeName = c.GetProperty("type").GetString();
					Type t = FindType(typeName);
					if (t == null) { Debug.LogError("Prefab " + go.name + ": unknown component type " + typeName); continue; }
					Component comp = auto.Find(x => x.GetType() == t);
					if (comp != null) auto.Remove(comp);
					else
					{
						var before = new List<Component>(go.components);
						comp = go.AddComponent(t);
						foreach (Component x in go.components) if (x != comp && !before.Contains(x)) auto.Add(x);
					}
					if (c.TryGetProperty("enabled", out JsonElement en) && comp is Behaviour b) b.m_enabled = en.GetBoolean();
					if (c.TryGetProperty("fields", out JsonElement f)) fields.Add(new KeyValuePair<Component, JsonElement>(comp, f.Clone()));
				}
			float[] p = Vec(e, "position", 0f), r = Vec(e, "rotation", 0f), s = Vec(e, "scale", 1f);
			go.transform.localPosition = new Vector3(p[0], p[1], p[2]);
			go.transform.localRotation = Quaternion.Euler(r[0], r[1], r[2]);
			go.transform.localScale = new Vector3(s[0], s[1], s[2]);
			if (e.TryGetProperty("children", out JsonElement children))
				foreach (JsonElement c in children.EnumerateArray()) Build(c, go.transform, fields, "GameObject");
			return go;
		}
	}
}
