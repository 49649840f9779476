/*
 * Zooms the main camera to a value, optionally ignoring its zoom constraints. An immediate zoom
 * finishes the step in Start. An animated zoom finishes in the first Update where the camera no
 * longer reports zooming.
 */
using UnityEngine;
using DG.Tweening;

namespace XMLScriptableObjectTools
{
    public class CameraZoomAction : ScActionBase
    {
        public float zoomValue;
        public bool immediately;
        public bool ignoreConstraints;

        private CameraController _cameraController;

        public CameraZoomAction()
        {
        }

        public override void Start()
        {
            base.Start();
            
            _cameraController = GameController.Instance.GetMainCamera();
            // The second argument to ZoomCamera chooses between an instant and an animated zoom,
            // and the two branches differ only in that argument and in when the step finishes.
            if (immediately)
            {
                _cameraController.ZoomCamera(zoomValue, true, ignoreConstraints);
                Finish();
            }
            else
            {
                _cameraController.ZoomCamera(zoomValue, false, ignoreConstraints);
            }
        }

        public override void Finish()
        {
            base.Finish();
        }
        
        public override void Update()
        {
            if (!_cameraController.IsZooming)
            {
                Finish();
            }
        }
    }
}
