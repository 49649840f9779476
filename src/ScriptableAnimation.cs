/*
 * Asset base for building animation templates. Reset puts a cached object in its start state,
 * CreateAnimation builds a playable animation scaled by a duration multiplier, and
 * CalculateDuration reports the length at multiplier 1.
 */
using UnityEngine;

public abstract class ScriptableAnimation : ScriptableObject
{
    #region Methods

    public abstract void Reset(CachedGameObject cgo);

    public abstract IBuildingAnimation CreateAnimation(CachedGameObject cgo, ScriptableAnimationParams animParams, float durationMultiplier = 1.0f);

    public abstract float CalculateDuration();

    #endregion
}
