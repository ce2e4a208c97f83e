// Stand-in for the engine (UnityEngine): the legacy Animation component. A state's time advances with Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		private List<AnimationState> _states = new List<AnimationState>();

		public AnimationClip clip { get; set; }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in _states)
				{
					if (state.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public AnimationState this[string name] => _states.Find(s => s.name == name);

		public AnimationClip GetClip(string name) => this[name]?.clip;

		public void AddClip(AnimationClip clip, string newName)
		{
			_states.RemoveAll(s => s.name == newName);
			_states.Add(new AnimationState(clip, newName));
		}

		public bool Play()
		{
			AnimationState state = clip == null ? null : _states.Find(s => s.clip == clip);
			return state != null && Play(state.name);
		}

		// As in the engine, the other states stop, and a state already playing goes on without rewinding.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			foreach (AnimationState other in _states)
			{
				if (other != state)
				{
					other.Stop();
				}
			}
			if (!state.enabled)
			{
				state.time = 0f;
				state.enabled = true;
			}
			return true;
		}
	}
}
