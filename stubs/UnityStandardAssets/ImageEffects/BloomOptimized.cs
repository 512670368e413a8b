// Stand-in for Unity Standard Assets' UnityStandardAssets.ImageEffects.BloomOptimized: a camera image effect that is only switched on and off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour
	{
	}
}
