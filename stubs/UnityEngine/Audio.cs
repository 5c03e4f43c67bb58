// Stand-in for the Unity engine's audio (UnityEngine): sources keep their clip, settings and play state on game time, report "sound: <clip>" and play nothing.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	// A clip without sound data (a Resources load, a placeholder) lasts 1 second.
	public class AudioClip : Object
	{
		public float length { get { return 1f; } }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public float pan;
		public float panLevel = 1f;
		public float dopplerLevel = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public bool playOnAwake = true;

		private bool mvPlaying;
		private bool mvPaused;
		private float mvStart;
		private float mvPausedAt;
		private float mvOneShotsEnd = -1f;

		// Playing until the clip's length has played (unless looping), or while a one-shot lasts.
		public bool isPlaying
		{
			get
			{
				if (mvPlaying && !mvPaused && !loop && (clip == null || Time.time - mvStart >= clip.length))
					mvPlaying = false;
				return (mvPlaying && !mvPaused) || Time.time < mvOneShotsEnd;
			}
		}

		// Seconds into the clip.
		public float time
		{
			get
			{
				if (!mvPlaying || clip == null)
					return 0f;
				float t = (mvPaused ? mvPausedAt : Time.time) - mvStart;
				return loop ? t % clip.length : Math.Min(t, clip.length);
			}
			set { mvStart = (mvPaused ? mvPausedAt : Time.time) - value; }
		}

		// After Pause, Play goes on from where it stopped.
		public void Play()
		{
			if (mvPaused)
			{
				mvStart += Time.time - mvPausedAt;
				mvPaused = false;
				return;
			}
			if (clip == null)
				return;
			Engine.Report("sound: " + clip.name);
			mvStart = Time.time;
			mvPlaying = true;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null)
				return;
			Engine.Report("sound: " + clip.name);
			mvOneShotsEnd = Math.Max(mvOneShotsEnd, Time.time + clip.length);
		}

		public void Pause()
		{
			if (mvPlaying && !mvPaused)
			{
				mvPaused = true;
				mvPausedAt = Time.time;
			}
		}

		public void Stop()
		{
			mvPlaying = false;
			mvPaused = false;
			mvOneShotsEnd = -1f;
		}

		// Nothing plays: the spectrum is silence.
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			Array.Clear(samples, 0, samples.Length);
		}
	}
}
