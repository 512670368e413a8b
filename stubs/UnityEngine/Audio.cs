// Stand-in for Unity's UnityEngine.AudioSource, AudioClip and AudioListener: keep their settings and play state; no sound is made.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>Seconds.</summary>
		public float length { get; internal set; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }
	}

	public sealed class AudioListener : Behaviour
	{
		/// <summary>The master volume, 0 to 1.</summary>
		public static float volume { get; set; } = 1f;
	}
}
