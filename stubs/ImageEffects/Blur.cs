// Stand-in for the engine's standard-assets image effects (UnityStandardAssets.ImageEffects): the Blur camera effect, switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Blur : MonoBehaviour
	{
	}
}
