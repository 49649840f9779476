/*
 * Gives a corn piece the sprite for its colour id, taken from a randomly chosen sprite group. Ids
 * above 5 leave the sprite unchanged.
 */
using DG.Tweening;
using UnityEngine;

public class CornPainter : MonoBehaviour, IPainter
{
    public SpriteCollection spriteCollection;
    public SpriteRenderer renderer;
    public int groupsCount = 3;

    public void SetColor(int colorId)
    {
        if (colorId <= 5)
        {
            // Rounding makes the first and last groups half as likely as the middle ones. With 3
            // groups, value × 2 rounds to 0 below 0.25, to 1 up to 0.75, and to 2 above that.
            var group = Mathf.RoundToInt(UnityEngine.Random.value * (groupsCount - 1));
            var sprites = spriteCollection.GetSpriteGroup(group).sprites;
            renderer.sprite = sprites[colorId];
        }
    }
}
