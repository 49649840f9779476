/*
 * Slides TargetElement between a shown position, fromPosition, and a hidden position, toPosition.
 * Awake records the element's starting anchored position as whichever of the two matches
 * isElementShown, so only the other one needs setting in the inspector.
 */
using DG.Tweening;
using UnityEngine;

public class UITweenMoveAnimation : UIElementBaseAnimation
{
    public bool isElementShown = true;
    public float duration;
    public Vector2 fromPosition;
    public Vector2 toPosition;
    public bool useSnapping;
    
    private Tween _lastTween;

    private void Awake()
    {
        if (isElementShown)
        {
            fromPosition = TargetElement.anchoredPosition;
        }
        else
        {
            toPosition = TargetElement.anchoredPosition;
        }
    }

    /// <summary>
    /// Default tweens from wherever the element is now. Force first jumps to the shown position so
    /// the whole slide plays; for example, shown at (0,0) with toPosition (0,-200) and duration
    /// 0.3, it snaps to (0,0) and slides down 200 units in 0.3 seconds. Immediate sets the hidden
    /// position with no tween.
    /// </summary>
    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOAnchorPos(toPosition, duration, useSnapping);
                break;
            case UIAnimationMode.Force:
                TargetElement.anchoredPosition = fromPosition;
                _lastTween = TargetElement.DOAnchorPos(toPosition, duration, useSnapping);
                break;
            case UIAnimationMode.Immediate:
                TargetElement.anchoredPosition = toPosition;
                break;
        }

        // The flag changes at once, before any tween has finished.
        isElementShown = false;
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOAnchorPos(fromPosition, duration, useSnapping);
                break;
            case UIAnimationMode.Force:
                TargetElement.anchoredPosition = toPosition;
                _lastTween = TargetElement.DOAnchorPos(fromPosition, duration, useSnapping);
                break;
            case UIAnimationMode.Immediate:
                TargetElement.anchoredPosition = fromPosition;
                break;
        }

        isElementShown = true;
    }

    /// <summary>
    /// Only the most recent tween is checked. Immediate calls start none, so the result reflects
    /// any earlier tween that is still running.
    /// </summary>
    public override bool IsAnimationPlaying()
    {
        return _lastTween != null && _lastTween.IsPlaying();
    }
}
