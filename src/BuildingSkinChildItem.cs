using DG.Tweening;
using UnityEngine;

/// <summary>
/// A part of a building skin that scales in when its skin is shown and out when it is hidden.
/// tween is the scaling now running (the building completes it before switching skins again).
/// </summary>
public class BuildingSkinChildItem : MonoBehaviour
{
    public Tween tween;

    private Vector3 _scale;
    private bool _scaleKnown;

    public void Show(float duration, bool fromZero)
    {
        RememberScale();
        StopTween();
        if (fromZero)
        {
            transform.localScale = Vector3.zero;
        }
        tween = transform.DOScale(_scale, duration);
    }

    public void Hide(float duration, TweenCallback onComplete)
    {
        RememberScale();
        StopTween();
        tween = transform.DOScale(Vector3.zero, duration).OnComplete(() =>
        {
            tween = null;
            transform.localScale = _scale;
            onComplete();
        });
    }

    /// <summary>
    /// Stops any scaling and puts the item back at its full size.
    /// </summary>
    public void ResetItem()
    {
        RememberScale();
        StopTween();
        transform.localScale = _scale;
    }

    private void StopTween()
    {
        if (tween != null)
        {
            tween.Kill();
            tween = null;
        }
    }

    private void RememberScale()
    {
        if (!_scaleKnown)
        {
            _scale = transform.localScale;
            _scaleKnown = true;
        }
    }
}
