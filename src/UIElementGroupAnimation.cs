/*
 * Forwards show and hide, with the same mode, to every child animation. The group counts as
 * playing while any child still plays, so an empty child list never plays.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIElementGroupAnimation : UIElementBaseAnimation
{
    public List<UIElementBaseAnimation> childs;

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        childs.ForEach(x => x.HideElement(mode));
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        childs.ForEach(x => x.ShowElement(mode));
    }

    public override bool IsAnimationPlaying()
    {
        return childs.Any(x => x.IsAnimationPlaying());
    }
}
