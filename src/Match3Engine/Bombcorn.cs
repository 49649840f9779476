/*
 * A corn cob of one berry colour. It is not matched itself: a match beside it or an explosion on
 * it makes it burst, and its debris flies to a few cells that hold chips of its colour (any other
 * occupied cells when there are too few) and explodes them. The cob keeps its cell locked against
 * swaps until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Initialize arms the cob: it locks matching, marks it friable and hooks ProcessMatchNear into
    /// the chip's onMatchNear, so a match beside it calls DestroyChip, which starts
    /// DestroyChipFunction as a coroutine. That routine leaves the cell, picks the debris targets,
    /// starts one flight per target with that target's ProcessExplode timed to its landing, and
    /// despawns after the last flight. Pool exit registers the cob in the field's item cache; pool
    /// entry removes it and unhooks onMatchNear.
    /// </summary>
    public class Bombcorn : ChipBehaviour
    {
        /// <summary>
        /// The berry colour of the cob.
        /// </summary>
        public int Id;
        public int debrisCount = 4;
        public SpriteRenderer Sr;
        public Sprite[] sprites;

        Chip _chip;
        /// <summary>
        /// Event count at Initialize; a destruction request in that same event is refused.
        /// </summary>
        int _birth;

        void Awake()
        {
            _chip = GetComponent<Chip>();
            _chip.chipType = Constants.BOMBCORN;
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
        }

        public override Chip GetChip() { return _chip; }

        public void Initialize()
        {
            _birth = SessionAssistant.EventCount;
            _chip.lockMatch = true;
            _chip.friable = true;
            _chip.onMatchNear = ProcessMatchNear;
            if (Sr && sprites != null && Id >= 0 && Id < sprites.Length)
            {
                Sr.sprite = sprites[Id];
            }
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            FieldAssistant.main.CacheItem(this);
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            // Unhooked so a pooled cob no longer reacts to matches beside its old cell.
            _chip.onMatchNear = null;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void OnDestroy()
        {
            if (FieldAssistant.main)
            {
                FieldAssistant.main.RemoveCachedItem(this);
            }
        }

        /// <summary>
        /// nearId is ignored, so a match of any colour beside the cob bursts it.
        /// </summary>
        bool ProcessMatchNear(int nearId)
        {
            _chip.DestroyChip();
            return true;
        }

        private IEnumerator DestroyChipFunction()
        {
            // destroing is reset so that a later event can still destroy the cob.
            if (_birth == SessionAssistant.EventCount || _chip.parentSlot == null)
            {
                _chip.destroing = false;
                yield break;
            }

            matching = true;
            _chip.PlayAnimation(Constants.CHIP_DESTROY_ANIM);
            MonoSingleton<PoolManager>.Instance.BombcornCrushEffect_Pool.GetObject().Spawn(null, transform.position);
            AudioAssistant.Shot(Constants.BombCrushSounds[0]);

            // Kept before ParentRemove clears parentSlot, and left out of the targets below.
            Slot own = _chip.parentSlot.slot;
            _chip.ParentRemove();

            List<Slot> targets = FieldAssistant.main.allSlots.FindAll(s => s != own && s.GetChip() && s.GetChip().id == Id && !s.GetChip().destroing);
            targets = Utils.GetRandomElements(targets, s => true, debrisCount);
            // Example: debrisCount 4 with one chip of the cob's colour on the board; three more
            // slots are drawn from those holding any chip or block.
            if (targets.Count < debrisCount)
            {
                List<Slot> others = FieldAssistant.main.allSlots.FindAll(s => s != own && (s.GetChip() || s.GetBlock()) && !targets.Contains(s));
                targets.AddRange(Utils.GetRandomElements(others, s => true, debrisCount - targets.Count));
            }

            float animDuration = 0.1f;
            foreach (Slot s in targets)
            {
                EffectBase debris = MonoSingleton<PoolManager>.Instance.CornDebrisEffect_Pool.GetObject().Spawn(null, transform.position);
                IPainter painter = debris.GetComponent<IPainter>();
                if (painter != null)
                {
                    painter.SetColor(Id);
                }
                // animDuration ends as the last flight's time, or 0.1 s with no targets, and the
                // cob waits that long before despawning.
                animDuration = debris.GetComponent<FlyAnimation>().FlyTo(s.transform.position, 1f, 1f);
                s.Invoke("ProcessExplode", animDuration);
            }

            yield return new WaitForSeconds(animDuration);
            matching = false;
            Despawn();
        }
    }
}
