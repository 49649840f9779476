/*
 * Jelly is a layered cover under a cell that loses one layer per hit. Its level picks the sprite,
 * so level 1 shows sprites[0], and the level is copied into the field's jellies map. Removing the
 * last layer plays the destroy animation first, then zeroes the map entry and destroys the object.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class Jelly : Immovable 
    {
        public Sprite[] sprites;
        [HideInInspector]
        public int level = 1; //уровень желе
        SpriteRenderer sr;

        void Awake()
        {
            sr = GetComponent<SpriteRenderer>();
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void Initialize()
        {
            // A level above the sprite count keeps the sprite the prefab already has.
            if(level - 1 < sprites.Length)
                sr.sprite = sprites[level - 1];
        }
        public bool ProcessMatchIn()
        {
            StartCoroutine(JellyCrush());

            return false;
        }

        public bool ProcessExplodeIn()
        {
            StartCoroutine(JellyCrush());
            // This returns true only when a photo piece lies under this cell.
            return FieldAssistant.main.field.photo[slot.x, slot.y] > 0;
        }

        public bool ProcessClear()
        {
            // Setting level 1 first makes a clear remove the whole jelly in one step, however many
            // layers it has.
            level = 1;
            StartCoroutine(JellyCrush());
			return false;
        }

        IEnumerator JellyCrush()
        {

            var poolIndex = 0;

            // Effect pool 0 is used for the last layer and pool 1 for the layers before it.
            if (level == 1)
            {
                poolIndex = 0;
            }
            else
            {
                poolIndex = 1;
            }
            MonoSingleton<PoolManager>.Instance.GrassCrushEffect_Pools[poolIndex].GetObject().Spawn(null, transform.position);
            AudioAssistant.Shot("GrassCrush");

            if (level == 1)
            {
                var anim = GetComponent<Animation>();
                anim.Play("Destroy");

                // The map entry is cleared only after the destroy animation has finished.
                var wait = new WaitWhile(() => anim.isPlaying);
                yield return wait;

                FieldAssistant.main.field.jellies[slot.x, slot.y] = 0;
                Destroy(gameObject);
            }
            else
            {
                level--;
                // For example, going from level 3 to 2 shows sprites[1].
                if (level - 1 < sprites.Length)
                    sr.sprite = sprites[level - 1];
                FieldAssistant.main.field.jellies[slot.x, slot.y] = level;
            }
        }

       

    }
}
