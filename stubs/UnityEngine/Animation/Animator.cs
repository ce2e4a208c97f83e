// Stand-in for the engine (UnityEngine): Animator holds what it is told; there is no state machine to run.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private HashSet<string> _triggers = new HashSet<string>();

		public float speed { get; set; } = 1f;

		public void SetTrigger(string name)
		{
			_triggers.Add(name);
		}
	}
}
