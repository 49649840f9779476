/*
 * A block that loses one layer per hit. Explosions always crush it, and a neighbouring match does
 * so only when one layer is left. Each crush syncs the field's blocks grid; at zero it re-enables
 * gravity and destroys the stone after its Destroy clip.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Stone : Block
    {
        public Stone() : base()
        {

        }
        public override bool ProcessExplodeIn()
        {
            TryCrush(false);
            return true;
        }

        public override bool ProcessMatchNear(int nearId)
        {
            if (level > 1)
                return false;

            TryCrush(false);
            return true;
        }

        public override void TryCrush(bool force = false)
        {
            if (level <= 0)
                return;

            // At most one layer is removed per SessionAssistant.EventCount value, so several hits
            // within one event count once.
            if (_birth == SessionAssistant.EventCount)
                return;

            _birth = SessionAssistant.EventCount;

            MonoSingleton<PoolManager>.Instance.StoneCrushEffect_Pool.GetObject().Spawn(null, transform.position);
            AudioAssistant.Shot("BlockCrush", 0);

            level--;

            FieldAssistant.main.field.blocks[slot.x, slot.y] = level;

            if (level == 0)
            {
                slot.gravity = true;
                SlotGravity.Reshading();
                Animation ani = GetComponent<Animation>();
                ani.Play("Destroy");
                UnityEngine.Object.Destroy(gameObject, ani.GetClip("Destroy").length);
            }
            else
            {
                // Sprite index is level minus one: with 2 layers left sprites[1] is shown; the
                // bounds check skips missing sprites.
                if (level - 1 < sprites.Length)
                    _sr.sprite = sprites[level - 1];
            }
        }
    }
}
