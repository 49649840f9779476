/*
 * Runs a bomb chip that clears its own row, its column, or both. When destroyed, it explodes its
 * own slot at once. It then schedules each other slot on the chosen lines with a delay that grows
 * with distance. It also plays the blast effect and reports energy to the session logic. The
 * matching flag stays true from the start of the explosion until the bomb is destroyed.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class CrossBomb : ChipBehaviour
    {
        /// <summary>
        /// Passed to CollectEnergy when the bomb goes off.
        /// </summary>
        public int energy = 2;
        public bool horizontal = false;
        public bool vertical = false;

        /// <summary>
        /// Index into sprites. It is used only when it is inside the array.
        /// </summary>
        public int color;
        public SpriteRenderer sr;
        public Sprite[] sprites;

        Chip chip;
        /// <summary>
        /// EventCount at creation. A destroy request in that same event is refused, so the bomb
        /// cannot go off in the event that made it.
        /// </summary>
        int birth;

        void Awake()
        {
            FieldAssistant.main.CacheItem(this);

            if (!sr)
            {
                sr = GetComponentInChildren<SpriteRenderer>();
            }
            chip = GetComponent<Chip>();
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.powerup = Chip.PowerupType.Bomb;
            birth = SessionAssistant.EventCount;

            AudioAssistant.Shot("CreateBomb", 0f);

            if (sprites.Length > 0 && color < sprites.Length)
            {
                sr.sprite = sprites[color];
            }
        }

        void OnDestroy()
        {
            // Clears the flag even if the object dies in the middle of an explosion.
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void Start()
        {
            if (GetComponent<Animation>())
            {
                GetComponent<Animation>().PlayQueued("BombIdle");
            }
        }

        public override Chip GetChip() => chip;

        private IEnumerator DestroyChipFunction()
        {
            if (birth == SessionAssistant.EventCount)
            {
                // Cancels the engine's destruction, so the bomb stays on the board.
                chip.destroing = false;
                yield break;
            }

            matching = true;
            chip.PlayAnimation("Destroy", false);
            AudioAssistant.Shot(Constants.BombCrushSounds[0]);

            MonoSingleton<PoolManager>.Instance.BombCrushEffect_Pools[1].GetObject().Spawn(null, transform.position);
            MonoSingleton<PoolManager>.Instance.BombBlotEffect_Pools[1].GetObject().Spawn(null, transform.position);

            // The position is needed for the lines. Without a slot, the flags are reset and
            // nothing explodes.
            if (chip.parentSlot == null)
            {
                Debug.LogError("[Bomb.DestroyChipFunction] Bomb not in slot");
                matching = false;
                chip.destroing = false;
                yield break;
            }

            int sx = chip.parentSlot.slot.x;
            int sy = chip.parentSlot.slot.y;

            // The bomb leaves its slot before that slot explodes, so the explosion does not reach
            // the bomb again.
            chip.ParentRemove();
            FieldAssistant.main.GetSlot(sx, sy).ProcessExplode();

            // Waits one frame before scheduling the line explosions.
            yield return new WaitForEndOfFrame();

            float explosionDelay = 0.5f;

            if (horizontal) {
                int width = FieldAssistant.fieldWidth;
                for (int x = 0; x < width; x++)
                {
                    // Skips its own column, which has already exploded.
                    if (x == sx) continue;

                    Slot temp = FieldAssistant.main.GetSlot(x, sy);
                    if (temp != null)
                    {
                        int dx = Mathf.Abs(sx - temp.x);
                        // The delay grows with distance. Example: width 8 and a slot 4 columns
                        // away gives 0.5 + 4/8 × 0.2 = 0.6 s.
                        float t = explosionDelay + dx / (float)width * 0.2f;
                        temp.Invoke("ProcessExplode", t);
                    }
                }
            }

            if (vertical) {
                int height = FieldAssistant.fieldHeight;
                for (int y = 0; y < height; y++)
                {
                    // Skips its own row, which has already exploded.
                    if (y == sy) continue;

                    Slot temp = FieldAssistant.main.GetSlot(sx, y);
                    if (temp != null)
                    {
                        int dy = Mathf.Abs(sy - temp.y);
                        float t = explosionDelay + dy / (float)height * 0.2f;
                        temp.Invoke("ProcessExplode", t);
                    }
                }
            }

            // The shake radius follows the larger board side. Example: an 8×10 board gives 10 ×
            // 0.4 = 4.
            AnimationAssistant.main.Explode(transform.position, Mathf.Max(FieldAssistant.fieldWidth, FieldAssistant.fieldHeight) * 0.4f, 15, 2f * 0.1f);
            SessionAssistant.logic.CollectEnergy(energy, this);

            // Holds matching for 0.35 s while the scheduled explosions run, then removes the bomb.
            yield return new WaitForSeconds(1f * 0.35f);

            matching = false;

            Destroy(gameObject);
        }
    }
}
