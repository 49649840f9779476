/*
 * Tints every listed sprite renderer and every particle system's start colour with
 * colors[colorId]. Ids at or past the end of colors change nothing.
 */
using Match3Engine;
using UnityEngine;

public class EffectPainter : MonoBehaviour, IPainter
{
    public Color[] colors;
    public SpriteRenderer[] renderers;
    public ParticleSystem[] particles;

    public void SetColor(int colorId)
    {
        if (colorId < colors.Length)
        {
            foreach(var r in renderers)
            {
                r.color = colors[colorId];
            }
            foreach(var ps in particles)
            {
                ps.startColor = colors[colorId];
            }
        }
    }
}
