/*
 * Base for transition steps tagged with the transition type, building state and optional skin they
 * apply to. ShouldPlay matches a request against these tags, and subclasses implement
 * PlayAnimation.
 */
using UnityEngine;

public abstract class BuildingTransitionAnimation : MonoBehaviour
{
    #region Fields

    public BuildingTransitionType targetType;
    public Building.State targetState;
    public string targetSkinName;

    #endregion

    #region Methods

    public abstract void PlayAnimation();

    public bool ShouldPlay(BuildingTransitionType type, Building.State newState, string newSkinName)
    {
        if (targetType != type)
        {
            return false;
        }

        if (targetState != newState)
        {
            return false;
        }

        // An empty skin name matches any skin; otherwise the names must be exactly equal (ordinal
        // comparison).
        if (string.IsNullOrEmpty(targetSkinName) == false)
        {
            return targetSkinName.Equals(newSkinName);
        }

        return true;
    }
    #endregion
}
