// Stand-in for Unity's AudioSource: no sound is made; isPlaying follows Play, Stop, Pause and the
// clip's length.
using System;

namespace UnityEngine
{
	/// <summary>Plays nothing; isPlaying follows Play, Stop, Pause and the clip's length.</summary>
	public class AudioSource : Behaviour
	{
		float myStart;
		float myOneShotEnd = -1;
		bool myPlaying;

		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float volume = 1;

		public float time
		{
			get { return myPlaying ? Time.time - myStart : 0; }
			set { myStart = Time.time - value; }
		}

		public bool isPlaying
		{
			get
			{
				if (Time.time < myOneShotEnd) return true;
				if (!myPlaying || clip == null) return false;
				return loop || Time.time - myStart < clip.length;
			}
		}

		public void Play() { myPlaying = true; myStart = Time.time; }
		public void Stop() { myPlaying = false; myOneShotEnd = -1; }
		public void Pause() { myPlaying = false; }

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null) myOneShotEnd = Math.Max(myOneShotEnd, Time.time + clip.length);
		}
	}
}
