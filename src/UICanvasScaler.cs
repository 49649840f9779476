/*
 * On Awake, sets the sibling CanvasScaler's matchWidthOrHeight to _witdhMatchCoef when the
 * screen's width-to-height ratio exceeds _specialAspectRatio.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasScaler : MonoBehaviour
{
    [SerializeField]
    private float _specialAspectRatio;

    [SerializeField]
    private float _witdhMatchCoef;

    private void Awake()
    {
        // The float cast keeps the fraction; 2340x1080 gives about 2.17.
        float aspectRatio = (float)Screen.width / Screen.height;
        if (aspectRatio > _specialAspectRatio)
            GetComponent<CanvasScaler>().matchWidthOrHeight = _witdhMatchCoef;
    }
}
