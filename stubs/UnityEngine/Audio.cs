// Stand-in for UnityEngine's sound surface: AudioBehaviour, AudioClip, AudioListener, AudioSource. State only: no sound is played.
namespace UnityEngine
{
	public class AudioBehaviour : Behaviour { }

	public class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	// Playing lasts until Stop: clips have no length here.
	public class AudioSource : AudioBehaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
