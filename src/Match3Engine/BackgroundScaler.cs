/*
 * Sets the object's scale each frame to the camera's orthographic size times multiplier, floored
 * at minSize. Size 8 gives 8 × 0.2 = 1.6, and any size below 5 gives 1.
 */
using UnityEngine;

namespace Match3Engine
{
	public class BackgroundScaler : MonoBehaviour
	{
		public Camera targetCamera;
		public float minSize = 5;
		public float multiplier = 0.2f;

		/// <summary>
		/// LateUpdate is called every frame, if the Behaviour is enabled.
		/// It is called after all Update functions have been called.
		/// </summary>
		void LateUpdate()
		{
			this.transform.localScale = Vector3.one * Mathf.Max(minSize, targetCamera.orthographicSize) * multiplier;
		}
	}
}
