/*
 * A non-falling block with a level counter that releases chips onto the board when its level
 * reaches zero, then returns to level 3. TryCrush acts at most once per session event count and
 * lowers the level by one. At zero it hides its chip and level sprites, starts ChipConvertRoutine
 * and calls Restore after 0.8 seconds. ChipConvertRoutine picks random free slots that no other
 * Fruitbox has claimed, creates chips at the box's chip positions, flies them to those slots and
 * places them. Chips that find no slot are matched at the box's center. The session waiting and
 * animate counters stay raised while this runs.
 */
using Match3Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Match3Engine
{
    public class Fruitbox : Block
    {
        public Sprite[] chipSprites;
        public Transform[] chipSlots;
        public Sprite[] levelSprites;
        public SpriteRenderer levelSr;

        SpriteRenderer[] _chipRenderers;

        public override void Initialize()
        {
            slot.gravity = false;

            _birth = SessionAssistant.EventCount;

            _chipRenderers = new SpriteRenderer[chipSlots.Length];

            for (int i = 0; i < chipSlots.Length; i++)
            {
                _chipRenderers[i] = chipSlots[i].GetComponent<SpriteRenderer>();
                // Every chip slot shows sprites[id], the sprite for this block's own id.
                _chipRenderers[i].sprite = sprites[id];
            }
        }

        public override void TryCrush(bool force = false)
        {
            // Initialize also sets _birth, so a crush in the same event that created the box is
            // ignored as well.
            if (_birth == SessionAssistant.EventCount) return;

            _birth = SessionAssistant.EventCount;

            // The level stays 0 from the final hit until Restore, so crushes in that window have
            // no effect.
            if (level <= 0) return;

            // The waiting counter is raised here; the else branch lowers it at once, while the
            // convert routine lowers it at its end.
            ++SessionAssistant.main.waiting;

            MonoSingleton<PoolManager>.Instance.LockCrushEffect_Pool.GetObject().Spawn(null, transform.position);

            AudioAssistant.Shot("RopeCrush");

            if (--level <= 0)
            {
                level = 0;

                foreach (var sr in _chipRenderers)
                {
                    sr.enabled = false;
                }

                levelSr.enabled = false;

                // The box's id is the chip type released, with up to 5 target points.
                StartCoroutine(ChipConvertRoutine(chipSlots, slot.x, slot.y, id, 5));
                Invoke("Restore", 0.8f);
            }
            else
            {
                --SessionAssistant.main.waiting;
                // levelSprites is indexed by level minus one, so level 2 shows element 1.
                levelSr.sprite = levelSprites[level - 1];
            }
        }

        protected virtual void Restore()
        {
            // The box always comes back at level 3, so levelSprites needs at least three entries.
            level = 3;
            levelSr.sprite = levelSprites[level - 1];
            levelSr.enabled = true;

            foreach (var sr in _chipRenderers)
            {
                sr.enabled = true;
            }
        }

        protected IEnumerator ChipConvertRoutine(Transform[] pos, int centerX, int centerY, int chipId, int pointsCount)
        {
            var generalSettings = ResourceManager.GetGeneralSettings();

            if (generalSettings.DebugMode)
            {
                if (pos == null) Debug.LogError("Input parameter (pos) is null!");
                if (SessionAssistant.GetSelectedSlots(typeof(Fruitbox)) == null) Debug.LogError("globalSelectedSlots is null!");
                if (SessionAssistant.logic.GetNotCollectedList() == null) Debug.LogError("Not collected list is null (SessionAssistant.logic.GetNotCollectedList())");
                if (FieldAssistant.main == null) Debug.LogError("FieldAssistant.main is null");
                if (FieldAssistant.main.GetSlot(centerX, centerY) == null) Debug.LogError("Slot in (" + centerX + "," + centerY + ")  is empty (null)");
            }

            // The selected-slot list is shared by all Fruitboxes; slots are added here and removed
            // at the end so that concurrent routines do not pick the same slots.
            List<Slot> globalSelectedSlots = SessionAssistant.GetSelectedSlots(typeof(Fruitbox));

            Slot center = FieldAssistant.main.GetSlot(centerX, centerY);

            if (center == null)
            {
                yield break;
            }

            Dictionary<Slot, Chip> usedSlots = new Dictionary<Slot, Chip>();
            List<GameObject> particles = new List<GameObject>();

            var ids = SessionAssistant.logic.GetNotCollectedList();

            ids.Remove(chipId);

            // A slot qualifies if a chip can be set there, it is not reserved, it has no portal,
            // and it is either empty or holds a chip whose id is still in ids.
            var slotsList = FieldAssistant.main.GetRandomSlots(
                (s) => FieldAssistant.main.CanSetChip(s, true, true) &&
                   !globalSelectedSlots.Contains(s) &&
                   s.GetPortal() == null &&
                   (s.GetChip() && ids.Contains(s.GetChip().id) ||
                   !s.GetChip())
                , pointsCount);

            if (generalSettings.DebugMode)
            {
                if (slotsList == null) Debug.LogError("Slots list is null (FieldAssistant.main.GetRandomSlots())");
            }

            foreach (var s in slotsList)
            {
                usedSlots.Add(s, null);
                globalSelectedSlots.Add(s);
            }

            // For example, with 5 points and 3 slots found, 2 chips have no destination.
            int lockedChipsCount = pointsCount - usedSlots.Count;

            ++SessionAssistant.main.animate;

            int counter = 0;
            var keys = new List<Slot>(usedSlots.Keys);

            foreach (var pair in keys)
            {
                if (id == 6)
                {
                    // Each new chip starts at the next chip-slot position, so pos needs at least
                    // as many entries as slots were found.
                    usedSlots[pair] = FieldAssistant.main.GetNewNut(pair.x, pair.y, pos[counter++].position, 0, 0, false);
                }
                else
                {
                    usedSlots[pair] = FieldAssistant.main.GetNewBerry(pair.x, pair.y, pos[counter++].position, chipId, 0, 0, true);
                }


                var sr = usedSlots[pair].GetComponentInChildren<SpriteRenderer>();
                // The new chips are drawn 50 orders higher during the flight and lowered again
                // after landing.
                sr.sortingOrder = sr.sortingOrder + 50;
                usedSlots[pair].transform.SetParent(null);

                var particle = MonoSingleton<PoolManager>.Instance.FlyParticle_Pool.GetObject().Spawn(usedSlots[pair].transform, Vector3.zero);

                particles.Add(particle.gameObject);
            }

            // Chips with no destination are created at the box's center and matched at once.
            for (int i = 0; i < lockedChipsCount; i++)
            {
                Chip chip = null;

                if (chipId == 6)
                {
                    chip = FieldAssistant.main.GetNewNut(centerX, centerY, pos[0].position);
                }
                else
                {
                    chip = FieldAssistant.main.GetNewBerry(centerX, centerY, pos[0].position, chipId);
                }

                if (generalSettings.DebugMode)
                {
                    if (chip == null) Debug.LogError("Chip is null! GetNewBerry or GetNewNut");
                }

                Debug.LogError(chip);
                chip.ProcessMatchIn();
            }

            float maxDuration = 0.0f;
            foreach (var pair in usedSlots)
            {
                // Every chip flies to its slot with a random start direction; the longest duration
                // decides the wait.
                var duration = AnimationAssistant.main.CollectElemFlyTo(pair.Value.transform, pair.Key.transform.position, Utils.Rotate2DVec(Vector3.up * 0.5f, UnityEngine.Random.Range(0, 360)), 0.00001f, 0.5f, 0.9f, 0.7f, false, 8f);

                if (duration > maxDuration) maxDuration = duration;
            }

            // Existing chips in target slots start a 0.2 second fade to transparent shortly before
            // the last flight ends.
            yield return new WaitForSeconds(maxDuration - 0.2f);

            foreach (var pair in usedSlots)
            {
                if (pair.Key.GetChip())
                {
                    var chipSr = pair.Key.GetChip().GetComponentInChildren<SpriteRenderer>();

                    if (chipSr != null)
                    {
                        chipSr.DOColor(Constants.TRANSPARENT_COLOR, 0.2f);
                    }
                }
            }

            yield return new WaitForSeconds(0.15f);

            foreach (var fx in particles)
            {
                Destroy(fx.gameObject);
            }

            int index = 0;
            foreach (var pair in usedSlots)
            {
                var sr = pair.Value.GetComponentInChildren<SpriteRenderer>();

                sr.sortingOrder = sr.sortingOrder - 50;

                if (pair.Key.GetChip())
                {
                    // If the existing chip's id is not in ids, it is made visible again and the
                    // flown chip is hidden instead of replacing it.
                    if (!ids.Contains(pair.Key.GetChip().id))
                    {
                        var chipSr = pair.Key.GetChip().GetComponentInChildren<SpriteRenderer>();

                        chipSr.DOKill();
                        chipSr.color = Color.white;

                        pair.Value.HideChip();

                        ++index;
                        continue;
                    }
                    else
                    {
                        pair.Key.GetChip().HideChip();
                    }
                }

                ++index;

                // In all other cases, including empty slots, the flown chip becomes the slot's
                // chip.
                pair.Key.SetChip(pair.Value);
            }

            yield return new WaitForSeconds(0.1f);

            // The slot reservations are released only after a short pause, once the chips are
            // placed.
            foreach (var pair in usedSlots)
            {
                globalSelectedSlots.Remove(pair.Key);
            }

            // Lowers the waiting count raised in TryCrush and the animate count raised above.
            --SessionAssistant.main.waiting;
            --SessionAssistant.main.animate;
        }
    }
}
