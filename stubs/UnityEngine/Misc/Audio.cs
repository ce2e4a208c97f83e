// Stand-in for the engine (UnityEngine): AudioSource and AudioClip. Nothing is heard; a clip plays for its length
// (read from Time.time), a looping one until stopped.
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
				float now = Time.time;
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
			_playTime = Time.time;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null)
			{
				_oneShotEnd = Math.Max(_oneShotEnd, Time.time + clip.length);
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
