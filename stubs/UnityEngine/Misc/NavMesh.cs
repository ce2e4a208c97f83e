// Stand-in for the engine (UnityEngine.AI): src/ only names the namespace, so it holds this one empty type.
namespace UnityEngine.AI
{
	public static class NavMesh
	{
	}
}
