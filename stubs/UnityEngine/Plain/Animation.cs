// Stand-in for the Unity engine's Animator and ParticleSystem (UnityEngine): plain, parameters and playing state kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;

		readonly Dictionary<int, float> floats = new Dictionary<int, float>();

		// No animation runs, so root motion is still.
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }
		public Vector3 rootPosition { get { return transform.position; } }
		public Quaternion rootRotation { get { return transform.rotation; } }

		public float GetFloat(int id)
		{
			float value;
			return floats.TryGetValue(id, out value) ? value : 0f;
		}

		public void SetFloat(int id, float value) { floats[id] = value; }

		// A stable hash of the name (FNV-1a).
		public static int StringToHash(string name)
		{
			unchecked
			{
				uint hash = 2166136261;
				foreach (char c in name)
					hash = (hash ^ c) * 16777619;
				return (int)hash;
			}
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true) { SetPlaying(true, withChildren); }

		public void Stop(bool withChildren = true) { SetPlaying(false, withChildren); }

		void SetPlaying(bool playing, bool withChildren)
		{
			isPlaying = playing;
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
					child.isPlaying = playing;
			}
		}
	}
}
