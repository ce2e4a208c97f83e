// Stand-in for the engine (UnityEngine): AnimationState. Its time is brought up to Time.time when read, so the clip
// stops by itself when its length has passed.
namespace UnityEngine
{
	public class AnimationState
	{
		private bool _enabled;
		private float _time;
		private float _lastTime;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		internal AnimationClip clip { get; }
		public string name { get; }
		public float length => clip != null ? clip.length : 0f;

		public bool enabled
		{
			get
			{
				Advance();
				return _enabled;
			}
			set
			{
				Advance();
				_enabled = value;
			}
		}

		public float time
		{
			get
			{
				Advance();
				return _time;
			}
			set
			{
				Advance();
				_time = value;
			}
		}

		internal void Stop()
		{
			_enabled = false;
			_time = 0f;
		}

		private void Advance()
		{
			float now = Time.time;
			if (_enabled)
			{
				_time += now - _lastTime;
				if (_time >= length || _time < 0f)
				{
					Stop();
				}
			}
			_lastTime = now;
		}
	}
}
