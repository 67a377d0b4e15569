// Stand-in for Unity Standard Assets (BloomOptimized image effect): values only, no pixels.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour
	{
		public float threshold = 0.25f;
		public float intensity = 0.75f;
	}
}
