/*
 * Draws a wavy, animated line from start to end with a LineRenderer, fading it in when it appears
 * and out before it is released to a pool or destroyed. Each Update turns the object along end
 * minus start, eases the drawn length toward the real distance, and rebuilds the bend points from
 * two curves with a scrolling phase. Spawn sets the endpoints and FadeOut ends the line's life.
 * OnPoolExit resets alpha and length, so a reused instance starts again as a faint one-unit line.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
	public class SmoothLightning : MonoBehaviour, IUnityPoolable
	{
		public System.Action DespawnAction { get; set; }

		LineRenderer line;

		public Vector3 start;
		public Vector3 end;

		public Vector3[] bendPoint;
		public Color startColor;
		public Color endColor;

		public int bend = 10;
		public float speed = 10f;
		public float minLength = 2f;
		public float fadeSpeed = 1f;        
		public float moveSpeed = 5f;
        float distance = 0f;

		public AnimationCurve lineCurve;
		public AnimationCurve factorCurve;

        public string sortingLayer;
        public int sortingOrder;

        public bool setColors;

        private bool destroing;

		void Awake ()
		{                        
			line = GetComponent <LineRenderer> ();
			// The point array is sized once here from bend, and Update indexes up to bend, so bend
			// must not change after Awake.
			bendPoint = new Vector3[bend];
            line.positionCount = bend;
            line.SetPositions(bendPoint);

            startColor.a = 0f;
			endColor.a = 0f;

			line.startColor = startColor;
			line.endColor = endColor;

			line.sortingLayerName = sortingLayer;
			line.sortingOrder = sortingOrder;

			distance = 1f;
		}

		float angleZ = 0f;
		Vector3 direction;
		float shift = 0f;

		void Update ()
		{						
			direction = end - start;                       								

			// Length eases toward the true distance instead of jumping: with moveSpeed 5 and a
			// 0.02 s frame, it closes 10% of the gap each frame.
			distance = Mathf.Lerp (distance, direction.magnitude, Time.deltaTime * moveSpeed);

			// Subtracting 90 degrees turns the object so that its local up axis, along which the
			// points are laid out, faces from start toward end.
			angleZ = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg - 90;

			Vector3 newAngle = transform.localEulerAngles;
			newAngle.z = angleZ;

			transform.position = new Vector3 (start.x, start.y, 100);
			transform.localEulerAngles = newAngle;

			shift += Time.deltaTime * speed;

			if (shift > 1)
				shift %= 1;

			// Short lines wiggle less: with minLength 2 and distance 1, the sideways offset is
			// halved.
			float scaleLine = Mathf.Clamp01 (distance/minLength);

			for (int i = 0; i < bend; ++i) {
				float posFactor = (float)i / Mathf.Max (1, bend - 1);
				float factor = shift + posFactor;

				factor %= 1f;
				bendPoint [i] = new Vector2 (lineCurve.Evaluate (factor) * scaleLine* factorCurve.Evaluate (posFactor), posFactor * distance);
			}

			if (startColor.a < 1f && !destroing)
			{
				// Both alphas rise together until they reach full, and the destroing check keeps
				// this from working against the fade-out.
				startColor.a = endColor.a += Time.deltaTime * fadeSpeed;
				line.startColor = startColor;
				line.endColor = endColor;
			}

			line.SetPositions (bendPoint);
		}

        public void FadeOut ()
        {
			StartCoroutine (FadeOutRoutine ());
        }

        public void OnPoolEnter()
        {
            StopAllCoroutines();
        }

        public void OnPoolExit()
		{
			destroing = false;
			startColor.a = 0f;
			endColor.a = 0f;

			line.startColor = startColor;
			line.endColor = endColor;

			distance = 1f;
        }

		public SmoothLightning Spawn (Transform parent, Vector3 start, Vector3 end)
		{
			transform.SetParent (parent, false);		
			transform.position = start;
			this.start = start;
			this.end = end;
			return this;
		}

        IEnumerator FadeOutRoutine()
		{
            // A second FadeOut call exits at once, so only one fade runs.
            if (destroing)
                yield break;

            destroing = true;

			while (startColor.a > 0.01f)
			{                
				startColor.a = endColor.a -= Time.deltaTime * fadeSpeed;
				line.startColor = startColor;
				line.endColor = endColor;

				yield return null;
			}            
			
			Despawn();
		}

		/// <summary>
		/// Uses the pool's callback when one is set; otherwise the object is destroyed.
		/// </summary>
		public void Despawn ()
		{
			if (DespawnAction != null)
				DespawnAction ();
			else
				Destroy (gameObject);
		}

		GameObject IUnityPoolable.gameObject 
		{
			get 
			{
				return gameObject;
			}
		}
	}
}
