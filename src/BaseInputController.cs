using UnityEngine;

/// <summary>
/// Tells the camera what the player asks of it outside touches: the mouse wheel zooms.
/// ZoomIn (wheel forward) makes the camera's orthographic size smaller, ZoomOut (wheel back) larger.
/// </summary>
public class BaseInputController : MonoBehaviour {
    public virtual bool ZoomOut {
        get { return Input.GetAxis("Mouse ScrollWheel") < 0f; }
    }

    public virtual bool ZoomIn {
        get { return Input.GetAxis("Mouse ScrollWheel") > 0f; }
    }
}
