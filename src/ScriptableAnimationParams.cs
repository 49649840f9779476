using UnityEngine;

/// <summary>
/// Extra input for ScriptableAnimation.CreateAnimation: the particle prefab to spawn, if any.
/// </summary>
public class ScriptableAnimationParams
{
    public GameObject particle;
}
