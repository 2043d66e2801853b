/*
 * Rescales its object every frame to follow the target camera's orthographic size, never using a
 * size below minSize.
 */
using UnityEngine;

namespace Match3Engine
{
	public class BackgroundScaler : MonoBehaviour
	{
		public Camera targetCamera;
		public float minSize = 5f;
		public float multiplier = 0.2f;


		private void LateUpdate()
		{
			// Example: an ortho size of 3 gives max(5, 3) * 0.2 = 1, and a size of 8 gives 1.6.
			// LateUpdate reads the size after this frame's Update-time changes.
			transform.localScale = Vector3.one * Mathf.Max(minSize, targetCamera.orthographicSize) * multiplier;
		}
	}
}
