// Stand-in for the engine (UnityEngine): ParticleSystem keeps its play state; emits and draws nothing. A stopped
// system's particles live out their lifetime; a non-looping one stops once its duration and lifetime have passed (Time.time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool _playing;
		private float _playTime;
		private float _particlesEnd = float.NegativeInfinity;
		private float _duration = 5f;
		private bool _loop = true;
		private MinMaxCurve _startLifetime = 5f;

		public MainModule main => new MainModule(this);

		public bool isPlaying
		{
			get
			{
				Advance();
				return _playing;
			}
		}

		public bool isStopped => !isPlaying && Time.time >= _particlesEnd;

		public void Play()
		{
			foreach (ParticleSystem system in WithChildren())
			{
				system.PlaySelf();
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem system in WithChildren())
			{
				system.StopSelf();
			}
		}

		public void Clear()
		{
			foreach (ParticleSystem system in WithChildren())
			{
				system._particlesEnd = Time.time;
			}
		}

		private IEnumerable<ParticleSystem> WithChildren()
		{
			yield return this;
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
			{
				if (system != this)
				{
					yield return system;
				}
			}
		}

		private void PlaySelf()
		{
			Advance();
			if (!_playing)
			{
				_playing = true;
				_playTime = Time.time;
			}
		}

		private void StopSelf()
		{
			Advance();
			if (_playing)
			{
				_playing = false;
				_particlesEnd = Math.Max(_particlesEnd, Time.time + _startLifetime.constant);
			}
		}

		private void Advance()
		{
			float end = _playTime + _duration + _startLifetime.constant;
			if (_playing && !_loop && Time.time >= end)
			{
				_playing = false;
				_particlesEnd = Math.Max(_particlesEnd, end);
			}
		}

		public struct MainModule
		{
			private readonly ParticleSystem _system;

			internal MainModule(ParticleSystem system)
			{
				_system = system;
			}

			public MinMaxCurve startLifetime
			{
				get => _system._startLifetime;
				set => _system._startLifetime = value;
			}

			public float duration
			{
				get => _system._duration;
				set => _system._duration = value;
			}

			public bool loop
			{
				get => _system._loop;
				set => _system._loop = value;
			}
		}

		/// <summary>
		/// Only a single constant is held here, while Unity's MinMaxCurve also has curve and
		/// two-constant modes.
		/// </summary>
		public struct MinMaxCurve
		{
			internal MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			internal float constant { get; }

			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}
	}
}
