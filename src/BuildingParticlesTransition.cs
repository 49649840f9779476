/*
 * Transition step that activates its GameObject and then starts an optional particle system.
 */
using UnityEngine;

public class BuildingParticlesTransition : BuildingTransitionAnimation
{
    public ParticleSystem targetParticleSystem;

    public override void PlayAnimation()
    {
        base.gameObject.SetActive(true);

        if (targetParticleSystem != null)
        {
            targetParticleSystem.Play();
        }
    }
}
