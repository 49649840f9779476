/*
 * GetMovement returns the given sequence unchanged by default; subclasses can override it to add
 * movement tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BaseFlyingElementSetting {
    public virtual Sequence GetMovement(UIFlyingAnimParams animParams, RectTransform rectTr, ref Sequence seq) {
        return seq;
    }
}
