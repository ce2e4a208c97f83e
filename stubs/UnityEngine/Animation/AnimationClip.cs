// Stand-in for the engine (UnityEngine): AnimationClip.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// Read-only in the engine, which takes it from the clip's keys; settable here for the host side.
		public float length { get; set; }
	}
}
