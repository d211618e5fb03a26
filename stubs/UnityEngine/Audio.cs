// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource; nothing is heard, Play() prints "Sound: play <clip>".
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal const int Frequency = 44100;

		int m_Samples;

		// For the host (scene builders): a clip of that many samples at 44100 Hz.
		public AudioClip(string name, int samples)
		{
			this.name = name;
			m_Samples = samples;
		}

		public int samples { get { return m_Samples; } }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float pan { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;
		public bool playOnAwake { get; set; } = true;

		[NonSerialized] bool m_Playing;
		[NonSerialized] float m_StartTime;
		[NonSerialized] int m_StartSample;

		// Samples since the start of the clip; a clip that is not looped stops at its end.
		int Position
		{
			get
			{
				if (!m_Playing) return m_StartSample;
				int pos = m_StartSample + (int)Math.Round((Time.time - m_StartTime) * AudioClip.Frequency);
				int length = clip == null ? 0 : clip.samples;
				if (loop) return length > 0 ? pos % length : 0;
				if (pos >= length)
				{
					// It stays at its end (timeSamples == samples) until played, stopped or moved.
					m_Playing = false;
					m_StartSample = length;
					return length;
				}
				return pos;
			}
		}

		public bool isPlaying
		{
			get
			{
				int p = Position;
				return m_Playing;
			}
		}

		public int timeSamples
		{
			get { return Position; }
			set
			{
				m_StartSample = value;
				m_StartTime = Time.time;
			}
		}

		public float time
		{
			set { timeSamples = (int)(value * AudioClip.Frequency); }
		}

		public void Play()
		{
			if (clip == null) return;
			int start = m_Playing || m_StartSample >= clip.samples ? 0 : m_StartSample;
			m_Playing = true;
			m_StartSample = start;
			m_StartTime = Time.time;
			Console.WriteLine("Sound: play " + clip.name);
		}

		public void Stop()
		{
			m_Playing = false;
			m_StartSample = 0;
		}

		internal override void EngineOnEnable()
		{
			if (playOnAwake && clip != null) Play();
		}

		internal override void EngineOnDisable() { Stop(); }
	}
}
