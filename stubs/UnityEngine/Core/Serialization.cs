// Stand-in for the Unity engine's serializer (UnityEngine): JsonUtility, and the field copy behind Instantiate
// and prefab loading. Fields only: public or [SerializeField], not [NonSerialized]; enums as numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		/// <summary>
		/// This stub never calls ISerializationCallbackReceiver.OnBeforeSerialize on the object or
		/// its nested values, and FromJson never calls OnAfterDeserialize, whereas Unity's
		/// JsonUtility invokes both callbacks.
		/// </summary>
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint }))
				Ser.Write(w, obj, obj.GetType(), true);
			return Encoding.UTF8.GetString(ms.ToArray());
		}
		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		/// <summary>
		/// For a type derived from UnityEngine.Object this stub returns null, because Read resolves
		/// such types only through objRef, which is null here; Unity's FromJson instead throws an
		/// ArgumentException for MonoBehaviour and ScriptableObject types.
		/// </summary>
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Ser.Read(doc.RootElement, type, null);
		}
	}

	internal static class Ser
	{
		static bool Core(Type t)
		{
			return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
				|| t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
		}
		static bool EngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		static Type ElementType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		internal static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
			Type e = ElementType(t);
			if (e != null) return ElementType(e) == null && Serializable(e);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return EngineType(t) || (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		// Serialized fields of t; for the engine's own (stand-in) classes every field is state, as in the native engine.
		internal static List<FieldInfo> Fields(Type type, bool engineAll)
		{
			var l = new List<FieldInfo>();
			for (Type t = type; t != null && !Core(t); t = t.BaseType)
			{
				bool all = engineAll && EngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((all || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
						l.Add(f);
			}
			return l;
		}

		internal static object New(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true); }

		// ---- JSON → object; objRef resolves UnityEngine.Object references (prefab paths), null otherwise ----
		internal static object Read(JsonElement e, Type t, Func<string, Type, object> objRef)
		{
			if (typeof(Object).IsAssignableFrom(t))
				return objRef != null && e.ValueKind == JsonValueKind.String ? objRef(e.GetString(), t) : null;
			if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
			if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive)
				return e.TryGetInt64(out long n) ? Convert.ChangeType(n, t, CultureInfo.InvariantCulture) : Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
			Type et = ElementType(t);
			if (et != null)
			{
				var items = new List<object>();
				if (e.ValueKind == JsonValueKind.Array) foreach (JsonElement x in e.EnumerateArray()) items.Add(Read(x, et, objRef));
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return a;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (object x in items) list.Add(x);
				return list;
			}
			object o = New(t);
			if (e.ValueKind == JsonValueKind.Object) ReadFields(e, o, objRef, false);
			return o;
		}

		internal static void ReadFields(JsonElement e, object o, Func<string, Type, object> objRef, bool engineAll)
		{
			List<FieldInfo> fields = Fields(o.GetType(), engineAll);
			foreach (JsonProperty p in e.EnumerateObject())
			{
				FieldInfo f = fields.Find(x => x.Name == p.Name)
					?? fields.Find(x => Array.Exists((Serialization.FormerlySerializedAsAttribute[])x.GetCustomAttributes(typeof(Serialization.FormerlySerializedAsAttribute), false), a => a.oldName == p.Name));
				if (f != null) f.SetValue(o, Read(p.Value, f.FieldType, objRef));
			}
		}

		// ---- object → JSON ----
		internal static void Write(Utf8JsonWriter w, object v, Type t, bool top)
		{
			if (typeof(Object).IsAssignableFrom(t) && !top)
			{
				w.WriteStartObject();
				w.WriteNumber("instanceID", v is Object uo && uo ? uo.GetInstanceID() : 0);
				w.WriteEndObject();
				return;
			}
			if (v == null && t == typeof(string)) { w.WriteStringValue(""); return; }
			if (v == null && ElementType(t) != null) { w.WriteStartArray(); w.WriteEndArray(); return; }
			if (v == null) v = New(t);
			if (v is string s) w.WriteStringValue(s);
			else if (v is bool b) w.WriteBooleanValue(b);
			else if (v is Enum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (v is float fl) w.WriteNumberValue(fl);
			else if (v is double d) w.WriteNumberValue(d);
			else if (v is ulong ul) w.WriteNumberValue(ul);
			else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
			else if (ElementType(t) != null)
			{
				w.WriteStartArray();
				foreach (object x in (IEnumerable)v) Write(w, x, ElementType(t), false);
				w.WriteEndArray();
			}
			else
			{
				w.WriteStartObject();
				foreach (FieldInfo f in Fields(v.GetType(), false))
				{
					w.WritePropertyName(f.Name);
					Write(w, f.GetValue(v), f.FieldType, false);
				}
				w.WriteEndObject();
			}
		}

		// ---- deep copy for Instantiate; references into the copied hierarchy are remapped ----
		internal static object Copy(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsArray)
			{
				var src = (Array)v;
				Array a = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) a.SetValue(Copy(src.GetValue(i), map), i);
				return a;
			}
			if (ElementType(t) != null)
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) list.Add(Copy(x, map));
				return list;
			}
			bool engine = EngineType(t);
			if (engine && (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)) return v;
			object c = New(t);
			CopyFields(v, c, map, engine);
			return c;
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool engineAll)
		{
			foreach (FieldInfo f in Fields(src.GetType(), engineAll)) f.SetValue(dst, Copy(f.GetValue(src), map));
		}
	}

	// Instantiate: copies a GameObject hierarchy with its components' serialized state, then brings it alive.
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object copy = (Object)Ser.New(original.GetType());
				Ser.CopyFields(original, copy, new Dictionary<Object, Object>(), true);
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			foreach (ISerializationCallbackReceiver r in srcGo.GetComponentsInChildren<ISerializationCallbackReceiver>(true)) r.OnBeforeSerialize();
			GameObject go = Build(srcGo, map, pairs);
			foreach (var p in pairs)
			{
				if (p.Key is Transform st) ((Transform)p.Value).CopyFrom(st);
				else
				{
					if (p.Key is Behaviour sb) ((Behaviour)p.Value).m_enabled = sb.m_enabled;
					Ser.CopyFields(p.Key, p.Value, map, true);
				}
			}
			foreach (ISerializationCallbackReceiver r in go.GetComponentsInChildren<ISerializationCallbackReceiver>(true)) r.OnAfterDeserialize();
			go.m_name = srcGo.m_name + "(Clone)";
			go.sceneHandle = SceneManagement.SceneManager.GetActiveScene().handle;
			Transform t = go.transform;
			if (parent == null && !position.HasValue) { t.localPosition = srcGo.transform.position; t.localRotation = srcGo.transform.rotation; }
			go.MakeAlive();
			if (parent != null) t.SetParent(parent, worldPositionStays);
			if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
			if (go.activeInHierarchy) go.Activate();
			return map[original];
		}

		static GameObject Build(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var g = new GameObject(src.m_name, false) { m_active = src.m_active, layer = src.layer, tag = src.tag };
			map[src] = g;
			foreach (Component c in src.components)
			{
				Component n = g.AddComponentRaw(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cg = Build(child.gameObject, map, pairs);
				cg.transform.m_parent = g.transform;
				g.transform.children.Add(cg.transform);
			}
			return g;
		}
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
		public string oldName { get; private set; }
	}
}
