/*
 * Sends a lightning bolt from this rainbow piece to every reachable piece of a chosen colour id,
 * then matches all those slots and its own before going back to the pool. Leaving the pool locks
 * the piece and adds it to the field's rainbow list. Entering the pool or being destroyed removes
 * it from that list and clears matching. ActivateForChip decides whether to fire and passes the id
 * on, and the coroutine then runs the whole strike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
    public class Rainbow : ChipBehaviour
    {
        public SpriteRenderer Sr;

        public float LightningBornDelay=0.1f;
        public float LightningLifeTime=1.0f;
        public Color LightningColor=Color.white;

        /// <summary>
        /// Colour id to strike, stored just before the coroutine starts.
        /// </summary>
        private int _actId;
        /// <summary>
        /// Event count at spawn, so the rainbow cannot fire in the same event it appeared in.
        /// </summary>
        private int birth;
        private Chip _chip;

        private void Awake()
        {
            if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
            _chip = GetComponent<Chip>();
            _chip.powerup = Chip.PowerupType.Rainbow;
        }

        private void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.allRainbows.Remove(this);
        }

        public override Chip GetChip()
        {
            return _chip;
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            StopAllCoroutines();
            matching = false;
            _chip.StopAnimation();
            FieldAssistant.main.allRainbows.Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            birth = SessionAssistant.EventCount;
            // All locks start set, so lockDestroy has to be cleared before ActivateForChip will
            // act.
            _chip.lockMatch = true;
            _chip.lockReplace = true;
            _chip.lockDestroy = true;
            _chip.PlayAnimation("Appear");
            _chip.PlayAnimation("Idle", true);
            FieldAssistant.main.allRainbows.Add(this);
        }

        public void ActivateForChip(Chip other)
        {
            // Fires only when destruction is unlocked, a new event has begun and the target is a
            // placed piece that is not a bonus. Otherwise the pending destroing flag is cleared.
            if (!_chip.lockDestroy 
                && birth != SessionAssistant.EventCount 
                && other && other.parentSlot 
                && !other.bonus)
                ActivateForChipsById(other.id);
            else _chip.destroing = false;
        }

        public void ActivateForChipsById(int id)
        {
            _actId = id;
            _chip.destroing = true;
            StartCoroutine(ActivateForChipsRoutine());
        }

        private IEnumerator ActivateForChipsRoutine()
        {
            if (_chip.parentSlot == null)
            {
                Despawn();
                yield break;
            }

            Slot s = _chip.parentSlot.slot;
            // The origin slot is held as waiting, so the target search skips it until the end.
            s.waitChip = true;
            matching = true;

            _chip.ParentRemove();

            int sx = s.x, sy = s.y;
            WaitForSeconds wait_sound = new WaitForSeconds(0.5f);
            // With the default LightningLifeTime of 1 this is 0.5 s, so the two waits after the
            // last bolt add up to the bolt lifetime.
            WaitForSeconds wait_fade = new WaitForSeconds(LightningLifeTime - 0.5f);
            WaitForSeconds wait_born = new WaitForSeconds(LightningBornDelay);

            Chip[] allChips = FieldAssistant.main.allChips.ToArray();
            Bubble[] allBubbles = FieldAssistant.main.allBubbles.ToArray();
            Dictionary<Chip, bool> matchChips = new Dictionary<Chip, bool>();

            List<Slot> slotList = new List<Slot>();
            List<EffectBase> defeatList = new List<EffectBase>();
            Dictionary<Chip, string> prevAnims = new Dictionary<Chip, string>();

            foreach (Chip cs in allChips)
            {
                // Targets are pieces of the id in slots that are not waiting, blocked or under
                // honey. Their lockMatch is forced on and the old value is kept, except in snail
                // slots.
                if (cs.id == _actId && cs.parentSlot && cs.parentSlot.slot &&
                    !cs.parentSlot.slot.waitChip && !cs.parentSlot.slot.GetBlock() && !cs.parentSlot.slot.GetHoney())
                {
                    slotList.Add(cs.parentSlot.slot);
                    if (!cs.parentSlot.slot.GetSnail())
                    {
                        matchChips.Add(cs, cs.lockMatch);
                        cs.lockMatch = true;
                    }
                }
            }
            foreach (Bubble bu in allBubbles)
            {
                if (bu && !bu.insiderEmpty && bu.GetChip().id == _actId
                    && bu.GetChip().parentSlot && bu.GetChip().parentSlot.slot)
                {
                    slotList.Add(bu.GetChip().parentSlot.slot);
                }
            }

            // Sorts by the unsigned angle from straight up, largest first. A slot directly below
            // (180°) is struck before one to the right (90°), and that one before a slot directly
            // above (0°). The int truncation makes angles less than a degree apart compare equal.
            slotList.Sort((a, b) =>
            {
                float ad = Vector2.Angle(Vector2.up, new Vector2(a.x - sx, a.y-sy));
                float bd = Vector2.Angle(Vector2.up, new Vector2(b.x - sx, b.y-sy));
                return (int)(bd - ad);
            });

            foreach (Slot slot in slotList)
            {
                defeatList.Add(PoolManager.Instance.RainbowChipsDefeatEffect_Pool.GetObject().Spawn(null, slot.transform.position));

                Chip slotChip = !slot.GetChip() ? null : slot.GetChip();
                Animation chipAnimation = slotChip ? slot.GetChip().GetAnimation() : null;
                if (chipAnimation)
                {
                    // Only the first sighting of a piece records its animation, or null if nothing
                    // is playing, so the restore uses the state from before "Defeat".
                    if (!prevAnims.ContainsKey(slot.GetChip()))
                        prevAnims.Add(slot.GetChip(), (!chipAnimation.isPlaying ? null : Utils.GetCurrAnimationName(chipAnimation)));
                    slot.GetChip().PlayAnimation("Defeat");
                }

                AudioAssistant.Shot("TileCharge");

                SmoothLightning bean = PoolManager.Instance.RainbowLightning_Pool.GetObject().Spawn(null,
                    transform.position, slot.transform.position);

                // With no bolt from the pool, the slot gets no delay and no snail hit, but it is
                // still matched later.
                if (bean != null)
                {
                    bean.Invoke("FadeOut", LightningLifeTime);

                    yield return wait_born;

                    if (slot.GetSnail())
                    {
                        slot.GetSnail().ProcessExplodeIn();
                    }
                }
                else continue;
            }
            // Snails were already hit by their bolt, so they are left out of the final match.
            slotList.RemoveAll(x => x.GetSnail()); //exclude snails from list

            PoolManager.Instance.RainbowCrushEffect_Pool.GetObject().Spawn(null, transform.position);
            SessionAssistant.logic.CollectEnergy(1, this);
            SessionAssistant.logic.Collect(new CollectItemData(){id = 25, bornPos = transform.position, item = transform, simple = true});

            yield return wait_sound;
            AudioAssistant.Shot("RainbowCrush");
            yield return wait_fade;

            slotList.Add(s);

            foreach (EffectBase eb in defeatList) eb.Despawn();
            // The saved locks go back before ProcessMatch, so the struck pieces can match.
            foreach (KeyValuePair<Chip, bool> cm in matchChips)
            {
                if (cm.Key != null)
                    cm.Key.lockMatch = cm.Value;
            }

            foreach (Slot slot in slotList)
            {
                slot.ProcessMatch(true);
            }
            foreach (KeyValuePair<Chip, string> ca in prevAnims)
            {
                // Pieces that were not marked destroing go back to their earlier animation, or
                // stop if none was playing.
                if (ca.Key && !ca.Key.destroing)
                {
                    if (string.IsNullOrEmpty(ca.Value)) ca.Key.StopAnimation();
                    else ca.Key.PlayAnimation(ca.Value);
                }
            }

            s.waitChip = false;
            matching = false;

            Despawn();
        }

        private void DestroyChipFunction()
        {
            // Takes the piece now in this rainbow's previous slot as the colour to strike.
            if (_chip.prevSlot)
                ActivateForChip(_chip.prevSlot.GetChip());
            else _chip.destroing = false;
        }
    }
}
