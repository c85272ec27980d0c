// Part of a stand-in for the Unity engine (not Unity): audio clips and sources keep time and
// state, and make no sound.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		float _delay;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			Play(0);
		}

		/// <summary>Starts after a delay in samples at 44100 Hz.</summary>
		public void Play(ulong delay)
		{
			isPlaying = clip != null;
			time = 0;
			_delay = delay / 44100f;
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		/// <summary>Plays for the clip's length, or for ever when looping.</summary>
		internal void Advance(float deltaTime)
		{
			if (!isPlaying) {
				return;
			}
			if (_delay > 0) {
				_delay -= deltaTime;
				return;
			}
			time += deltaTime;
			if (time >= clip.length) {
				if (loop) {
					time -= clip.length;
				}
				else {
					Stop();
				}
			}
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1;
	}
}
