/*
 * Particle template that plays an effect on a cached object after a delay. When a prefab is passed
 * in the params, it spawns a copy of the prefab and destroys it after the effect finishes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PSEmitter", menuName = "Scriptable Objects/Building Animations/Particle System Emitter")]
public class ScriptablePSAnimation : ScriptableAnimation
{
    #region Fields

    [SerializeField]
    private float _delay;

    #endregion

    #region ScriptableAnimation implementation

    public override IBuildingAnimation CreateAnimation(CachedGameObject cgo, ScriptableAnimationParams animParams,
        float durationMultiplier = 1.0f)
    {
        // The multiplier scales the delay. For example, _delay 0.5 with multiplier 2 starts at 1
        // second.
        var delay = _delay * durationMultiplier;
        if (animParams.particle != null)
        {

            // The emitter's callback destroys the spawned system's GameObject once its main
            // duration has passed after the delay.
            return new BuildingPSEmitter(SpawnParticle(cgo, animParams.particle, delay), delay, x =>
            {
                Destroy(x.gameObject);
            });
        }

        // Without a prefab, uses cgo.particleSystem, which CreateCachedGameObject leaves null.
        return new BuildingPSEmitter(cgo.particleSystem, delay);
    }

    #endregion

    public override void Reset(CachedGameObject cgo)
    {
    }

    /// <summary>
    /// Only the delay counts toward the duration; particle lifetime is not included.
    /// </summary>
    public override float CalculateDuration()
    {
        return _delay;
    }

    private ParticleSystem SpawnParticle(CachedGameObject cgo, GameObject prefab, float delay)
    {
        // Instantiated under the recorded parent in local space, then given the recorded local
        // position, rotation and scale.
        var outHolderGo = GameObject.Instantiate(prefab, cgo.particleInfo.parentObj, false);
        var outHolder = outHolderGo.transform;

        outHolder.localPosition = cgo.particleInfo.pos;
        outHolder.localEulerAngles = cgo.particleInfo.rot;
        outHolder.localScale = cgo.particleInfo.scale;

        // Searches the spawned root and its children, and returns null if no active system is
        // found.
        ParticleSystem particle = outHolderGo.GetComponentInChildren<ParticleSystem>();

        return particle;
    }
}
