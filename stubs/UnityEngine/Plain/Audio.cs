// Stand-in for the Unity engine's audio (UnityEngine): AudioSource and AudioListener. Plain: no sound, playing state kept.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public float pitch = 1f;
		public bool playOnAwake = true;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void PlayDelayed(float delay) { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	public class AudioListener : Behaviour
	{
		static float masterVolume = 1f;

		public static float volume { get { return masterVolume; } set { masterVolume = value; } }
	}
}
