// Stand-in for Unity's audio (AudioSource, AudioClip): keeps the clip and settings; no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	// Playing has no length here: a source plays from Play until Stop.
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
