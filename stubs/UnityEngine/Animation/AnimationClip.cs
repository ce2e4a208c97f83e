// Stand-in for the engine (UnityEngine): AnimationClip and WrapMode.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// Read-only in the engine, which takes it from the clip's keys; settable here for the host side.
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}
}
