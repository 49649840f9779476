/*
 * Moves chips on the field: player swaps (swapped back when they make no match, unless forceSwap;
 * a rainbow swapped sets off for its neighbour's colour), shuffle moves, chips collapsing into a
 * new bomb, the push of an explosion, and flights of items to a target along a curve. Each
 * animation counts itself in SessionAssistant.main.animate while it runs, so the session waits
 * for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class AnimationAssistant : MonoBehaviour
    {
        public static AnimationAssistant main;

        public float swapDuration = 0.2f;
        public float collapseDuration = 0.2f;

        /// <summary>
        /// When true, a swap stays even if it makes no match.
        /// </summary>
        [HideInInspector]
        public bool forceSwap;
        /// <summary>
        /// When set, only swaps it allows are made (tutorials use it).
        /// </summary>
        public Func<Chip, Chip, bool> SwapChecker;

        void Awake()
        {
            main = this;
        }

        public void SwapTwoItem(Chip a, Chip b, Side side)
        {
            if (a == null || b == null)
                return;
            if (SwapChecker != null && !SwapChecker(a, b))
                return;
            StartCoroutine(SwapRoutine(a, b));
        }

        IEnumerator SwapRoutine(Chip a, Chip b)
        {
            SessionAssistant.main.animate++;
            Slot slotA = a.parentSlot.slot;
            Slot slotB = b.parentSlot.slot;
            slotA.SetChip(b);
            slotB.SetChip(a);
            yield return StartCoroutine(MoveBoth(a, slotB.transform.position, b, slotA.transform.position, swapDuration));

            // A rainbow swapped with a neighbour strikes the neighbour's colour, which now stands on its old slot.
            Chip rainbow = a.powerup == Chip.PowerupType.Rainbow ? a : b.powerup == Chip.PowerupType.Rainbow ? b : null;
            if (!forceSwap && rainbow == null && !MakesMatch(slotA) && !MakesMatch(slotB))
            {
                slotA.SetChip(a);
                slotB.SetChip(b);
                yield return StartCoroutine(MoveBoth(a, slotA.transform.position, b, slotB.transform.position, swapDuration));
            }
            else
            {
                SessionAssistant.main.lastMovementId = SessionAssistant.main.GetMovementID();
                SessionAssistant.MovesCount--;
                SessionAssistant.EventCount++;
                if (rainbow != null)
                {
                    rainbow.lockDestroy = false;
                    rainbow.DestroyChip();
                }
            }
            SessionAssistant.main.animate--;
        }

        IEnumerator MoveBoth(Chip a, Vector3 toA, Chip b, Vector3 toB, float duration)
        {
            Vector3 fromA = a.transform.position;
            Vector3 fromB = b.transform.position;
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                float k = t / duration;
                a.transform.position = Vector3.Lerp(fromA, toA, k);
                b.transform.position = Vector3.Lerp(fromB, toB, k);
                yield return null;
            }
            a.transform.position = toA;
            b.transform.position = toB;
        }

        /// <summary>
        /// True when the chip in slot lines up with at least two more of its id in a row or column.
        /// </summary>
        static bool MakesMatch(Slot slot)
        {
            Chip chip = slot.GetChip();
            if (chip == null || !chip.IsMatcheble())
                return false;
            int h = 1 + RunLength(slot, Side.Left, chip.id) + RunLength(slot, Side.Right, chip.id);
            int v = 1 + RunLength(slot, Side.Top, chip.id) + RunLength(slot, Side.Bottom, chip.id);
            return h >= 3 || v >= 3;
        }

        static int RunLength(Slot slot, Side side, int id)
        {
            int count = 0;
            Slot s = slot[side];
            while (s != null && s.GetChip() != null && s.GetChip().id == id && s.GetChip().IsMatcheble())
            {
                count++;
                s = s[side];
            }
            return count;
        }

        public void SwapTwoItemNowForShuffle(Chip a, Chip b)
        {
            Slot slotA = a.parentSlot.slot;
            Slot slotB = b.parentSlot.slot;
            slotA.SetChip(b);
            slotB.SetChip(a);
            a.transform.position = slotB.transform.position;
            b.transform.position = slotA.transform.position;
        }

        public void MoveItemNowForShuffle(Chip chip, SlotForChip slot)
        {
            slot.SetChip(chip);
            chip.transform.position = slot.transform.position;
        }

        /// <summary>
        /// Gathers the matched chips (destroyChips) into the cell (x, y), then hits the cells of
        /// allChips as a plain match does (their layers, their chips and the cells beside them) and
        /// puts a bomb of the given radius there.
        /// </summary>
        public void CollapseChipsToBomb(int radius, int x, int y, List<Chip> destroyChips, List<Chip> allChips, SessionAssistant.Solution solution)
        {
            StartCoroutine(CollapseRoutine(radius, x, y, new List<Chip>(destroyChips), new List<Chip>(allChips), solution));
        }

        IEnumerator CollapseRoutine(int radius, int x, int y, List<Chip> chips, List<Chip> allChips, SessionAssistant.Solution solution)
        {
            SessionAssistant.main.animate++;
            Slot target = FieldAssistant.main.GetSlot(x, y);
            Vector3 to = target.transform.position;
            List<Vector3> from = new List<Vector3>();
            foreach (Chip c in chips)
                from.Add(c.transform.position);
            for (float t = 0f; t < collapseDuration; t += Time.deltaTime)
            {
                for (int i = 0; i < chips.Count; i++)
                    if (chips[i] != null)
                        chips[i].transform.position = Vector3.Lerp(from[i], to, t / collapseDuration);
                yield return null;
            }
            foreach (Chip c in allChips)
            {
                if (c != null && !c.destroing && c.parentSlot != null)
                    c.parentSlot.slot.ProcessMatch(true, true, solution);
            }
            SessionAssistant.main.animate--;
            FieldAssistant.main.AddPowerup(x, y, radius);
        }

        public void DisableMatchingBombs()
        {
            SessionAssistant.main.DisableMatchingBombs();
        }

        /// <summary>
        /// Pushes the chips within radius of center away from it by up to force hundredths of a
        /// unit (less farther out), and back over duration seconds.
        /// </summary>
        public void Explode(Vector3 center, float radius, float force, float duration)
        {
            StartCoroutine(ExplodeRoutine(center, radius, force, duration));
        }

        IEnumerator ExplodeRoutine(Vector3 center, float radius, float force, float duration)
        {
            List<Chip> chips = new List<Chip>();
            List<Vector3> offsets = new List<Vector3>();
            foreach (Chip c in FieldAssistant.main.allChips)
            {
                if (c == null || c.parentSlot == null)
                    continue;
                Vector3 d = c.transform.position - center;
                float dist = d.magnitude;
                if (dist <= 0f || dist > radius)
                    continue;
                chips.Add(c);
                offsets.Add(d / dist * force * 0.01f * (1f - dist / radius));
            }
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                float k = Mathf.Sin(t / duration * Mathf.PI);
                for (int i = 0; i < chips.Count; i++)
                    if (chips[i] != null && chips[i].parentSlot != null)
                        chips[i].transform.position = chips[i].parentSlot.slot.transform.position + offsets[i] * k;
                yield return null;
            }
            foreach (Chip c in chips)
                if (c != null && c.parentSlot != null)
                    c.transform.position = c.parentSlot.slot.transform.position;
        }

        /// <summary>
        /// Flies a new rainbow from its place to target: first along punch, then on to the target,
        /// scaling from startScale through topScale to endScale. Returns the flight time.
        /// </summary>
        public float NewRainbowFlyTo(Transform item, Vector3 target, Vector3 punch, float startScale, float endScale, float topScale, float duration, float speed)
        {
            StartCoroutine(FlyRoutine(item, target, punch, startScale, topScale, endScale, duration, false, speed));
            return duration;
        }

        /// <summary>
        /// Flies a collected element to target along a curve bent by punch, scaling from
        /// startScale through topScale to endScale; destroys it on arrival when destroyOnEnd.
        /// Returns the flight time.
        /// </summary>
        public float CollectElemFlyTo(Transform item, Vector3 target, Vector3 punch, float startScale, float topScale, float endScale, float duration, bool destroyOnEnd, float speed)
        {
            StartCoroutine(FlyRoutine(item, target, punch, startScale, topScale, endScale, duration, destroyOnEnd, speed));
            return duration;
        }

        IEnumerator FlyRoutine(Transform item, Vector3 target, Vector3 punch, float startScale, float topScale, float endScale, float duration, bool destroyOnEnd, float speed)
        {
            Vector3 from = item.position;
            Vector3 control = from + punch;
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                if (item == null)
                    yield break;
                float k = t / duration;
                // A quadratic curve through the punch point; speed sharpens the ease-in.
                float e = (float)Math.Pow(k, 1f + speed * 0.1f);
                Vector3 a = Vector3.Lerp(from, control, e);
                Vector3 b = Vector3.Lerp(control, target, e);
                item.position = Vector3.Lerp(a, b, e);
                float s = k < 0.5f ? Mathf.Lerp(startScale, topScale, k * 2f) : Mathf.Lerp(topScale, endScale, (k - 0.5f) * 2f);
                item.localScale = Vector3.one * s;
                yield return null;
            }
            if (item == null)
                yield break;
            item.position = target;
            item.localScale = Vector3.one * endScale;
            if (destroyOnEnd)
                Destroy(item.gameObject);
        }
    }
}
