/*
 * Serializable snapshot of a GameObject's start position, scale, rotation, sprite color and
 * particle placement. Animation templates use it to reset objects and to tween toward or back to
 * these values. CreateCachedGameObject builds one from the live object.
 */
using System;
using UnityEngine;

[Serializable]
public class CachedGameObject
{
    public GameObject gameObject;

    public Vector3 startPosition;
    public Vector3 startScale;

    public SpriteRenderer spriteRenderer;
    public Color startColor;

    public ParticleSystem particleSystem;
    public Vector3 localRotation;

    public ParticleInfo particleInfo;

    [HideInInspector]
    public bool haveParticles;

    public static CachedGameObject CreateCachedGameObject(GameObject go)
    {
        // Null input logs a warning and returns null instead of throwing.
        if (go == null)
        {
            Debug.LogWarning("CreateCachedGameObject have null input parameter");
            return null;
        }

        var result = new CachedGameObject()
        {
            gameObject = go,
            startPosition = go.transform.localPosition,
            startScale = go.transform.localScale,
            localRotation = go.transform.localRotation.eulerAngles,
        };

        // spriteRenderer may be null, in which case startColor keeps its default.
        var spriteRenderer = go.GetComponent<SpriteRenderer>();
        result.spriteRenderer = spriteRenderer;
        if (spriteRenderer != null)
        {
            result.startColor = spriteRenderer.color;
        }

        // Searches the object and its children, including inactive ones, and uses only the first
        // system found.
        var particleSystem = go.GetComponentInChildren<ParticleSystem>(true);
        if(particleSystem != null)
        {
            var outHolder = particleSystem.transform;
            // Records the system's parent and local transform so a prefab copy can later be
            // spawned in the same place.
            result.particleInfo = new ParticleInfo()
            {
                parentObj = outHolder.parent,
                pos = outHolder.localPosition,
                rot = outHolder.localEulerAngles,
                scale = outHolder.localScale

            };

            result.haveParticles = true;
            // The found system itself is not kept. Particle templates without a prefab therefore
            // get a null system, and their emitter does nothing.
            result.particleSystem = null;
        }

        return result;
    }
}
