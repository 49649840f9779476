/*
 * The camera that shows the match-3 field, and the show/hide state of the field. ShowField and
 * HideField switch the field root on and off; HideFieldRoutine lets the hide take hideDuration
 * seconds. The static helpers turn world points into screen points through this camera.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class FieldCamera : MonoSingleton<FieldCamera>
    {
        public Camera camera;
        /// <summary>
        /// The match-3 UI canvas; its scale turns UI rects into world rects.
        /// </summary>
        public RectTransform m3CanvasRect;
        /// <summary>
        /// The object that holds the field; switched on by ShowField and off by HideField.
        /// </summary>
        public GameObject fieldRoot;
        public float hideDuration = 0.3f;

        bool _shown;
        bool _hiding;

        public bool IsFieldShown { get { return _shown && !_hiding; } }
        public bool IsFieldHided { get { return !_shown; } }

        protected override void Init()
        {
            if (camera == null)
                camera = GetComponent<Camera>();
        }

        Camera GetCamera()
        {
            return camera != null ? camera : Camera.main;
        }

        public void ShowField()
        {
            _hiding = false;
            _shown = true;
            if (fieldRoot != null)
                fieldRoot.SetActive(true);
        }

        public void HideField()
        {
            _hiding = false;
            _shown = false;
            if (fieldRoot != null)
                fieldRoot.SetActive(false);
        }

        public IEnumerator HideFieldRoutine()
        {
            if (!_shown)
                yield break;
            _hiding = true;
            yield return new WaitForSeconds(hideDuration);
            if (_hiding)
                HideField();
        }

        public static Vector3 WorldToScreenPoint(Vector3 position)
        {
            Camera cam = Instance.GetCamera();
            return cam != null ? cam.WorldToScreenPoint(position) : position;
        }

        /// <summary>
        /// The scale the field is drawn at (the field root's x scale, 1 without a root).
        /// </summary>
        public static float GetFieldScale()
        {
            GameObject root = Instance.fieldRoot;
            return root != null ? root.transform.localScale.x : 1f;
        }
    }
}
