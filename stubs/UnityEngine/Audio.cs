// Stand-in for the Unity engine's audio (UnityEngine): sources keep their clip, settings and play state on game time, report "sound: <clip>" and play nothing; a clip made with sound data gives its spectrum.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	// A clip without sound data (a Resources load, a placeholder) lasts 1 second; one made with Create lasts its samples.
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		private float[] mvData;

		public float length { get { return frequency > 0 ? (float)samples / frequency : 1f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, mvData = new float[lengthSamples * channels] };
		}

		// Interleaved samples, from sample offsetSamples on.
		public bool SetData(float[] data, int offsetSamples)
		{
			Array.Copy(data, 0, mvData, offsetSamples * channels, Math.Min(data.Length, mvData.Length - offsetSamples * channels));
			return true;
		}

		// Silence outside the clip or without data.
		internal float Sample(int index, int channel)
		{
			return mvData == null || index < 0 || index >= samples ? 0f : mvData[index * channels + channel];
		}
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		// From 0 to 1, as Unity clamps it.
		public float volume { get { return mvVolume; } set { mvVolume = Mathf.Clamp01(value); } }
		public bool loop;
		public bool mute;
		public float pan;
		public float panLevel = 1f;
		public float dopplerLevel = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public bool playOnAwake = true;

		private float mvVolume = 1f;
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

		// Magnitudes from 0 to half the clip's frequency: a DFT of twice as many samples as asked for, around the play
		// position, weighted by the window. A clip without data (or nothing playing) is silence.
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			Array.Clear(samples, 0, samples.Length);
			if (clip == null || clip.frequency == 0 || !isPlaying)
				return;
			int n = samples.Length * 2, start = (int)(time * clip.frequency) - samples.Length;
			double[] weighted = new double[n];
			for (int i = 0; i < n; i++)
				weighted[i] = clip.Sample(start + i, channel) * Weight(window, i, n);
			for (int k = 0; k < samples.Length; k++)
			{
				double re = 0, im = 0;
				for (int i = 0; i < n; i++)
				{
					re += weighted[i] * Math.Cos(2 * Math.PI * k * i / n);
					im -= weighted[i] * Math.Sin(2 * Math.PI * k * i / n);
				}
				samples[k] = (float)(Math.Sqrt(re * re + im * im) / samples.Length);
			}
		}

		// Cosine-sum coefficients of the windows in FFTWindow's order (Triangle is worked out apart).
		static readonly double[][] kWindows = { new double[] { 1 }, null, new double[] { 0.54, 0.46 }, new double[] { 0.5, 0.5 },
			new double[] { 0.42, 0.5, 0.08 }, new double[] { 0.35875, 0.48829, 0.14128, 0.01168 } };

		static double Weight(FFTWindow window, int i, int n)
		{
			if (window == FFTWindow.Triangle)
				return 1 - Math.Abs(2.0 * i / (n - 1) - 1);
			double w = 0;
			for (int j = 0; j < kWindows[(int)window].Length; j++)
				w += (j % 2 == 0 ? 1 : -1) * kWindows[(int)window][j] * Math.Cos(2 * Math.PI * j * i / (n - 1));
			return w;
		}
	}
}
