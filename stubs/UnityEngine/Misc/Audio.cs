// Stand-in for the engine (UnityEngine): AudioSource and AudioClip. Nothing is heard; a clip plays for its length
// (read from Time.unscaledTime), a looping one until stopped.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private bool _playing;
		private float _playTime;
		private float _oneShotEnd = float.NegativeInfinity;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }

		public bool isPlaying
		{
			get
			{
				float now = Time.unscaledTime;
				if (_playing && !loop && (clip == null || now >= _playTime + clip.length))
				{
					_playing = false;
				}
				return _playing || now < _oneShotEnd;
			}
		}

		public void Play()
		{
			_playing = clip != null;
			_playTime = Time.unscaledTime;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null)
			{
				_oneShotEnd = Math.Max(_oneShotEnd, Time.unscaledTime + clip.length);
			}
		}

		public void Stop()
		{
			_playing = false;
			_oneShotEnd = float.NegativeInfinity;
		}
	}

	public class AudioClip : Object
	{
		// Read-only in the engine, which takes it from the sound data; settable here for the host side.
		public float length { get; set; }
	}
}
