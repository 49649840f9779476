/*
 * Base for animations that show and hide a RectTransform. Each takes a mode argument and can
 * report whether an animation is still running.
 */
using UnityEngine;

public abstract class UIElementBaseAnimation : MonoBehaviour
{
    public RectTransform TargetElement;

    public abstract void ShowElement(UIAnimationMode mode = UIAnimationMode.Default);

    public abstract void HideElement(UIAnimationMode mode = UIAnimationMode.Default);
    
    public abstract bool IsAnimationPlaying();
}
