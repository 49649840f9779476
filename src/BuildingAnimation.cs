/*
 * Base component for a building's click reaction, implemented by subclasses.
 */
using UnityEngine;

public abstract class BuildingAnimation : MonoBehaviour
{
    #region Methods

    public abstract void AnimateClick();

    #endregion
}
