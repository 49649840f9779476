/*
 * Drops the chip of its slot into the slot below when that one is empty. A slot that no chip can
 * reach straight from above (under a block, beside a hole) is "shaded": Reshading works out which
 * slots are lit, and a shaded empty slot is filled sideways, from the slots diagonally above it.
 * Reshading runs whenever gravity changes somewhere on the board (a block appears or breaks).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class SlotGravity : MonoBehaviour
    {
        [HideInInspector]
        public Slot slot;
        /// <summary>
        /// No chip falls into this slot from straight above, so it is filled diagonally.
        /// </summary>
        [HideInInspector]
        public bool shadow;

        void Awake()
        {
            slot = GetComponent<Slot>();
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allSlotGravities.Add(this);
            }
        }

        void OnDestroy()
        {
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allSlotGravities.Remove(this);
            }
        }

        /// <summary>
        /// A slot is lit when it is a chip source (its generator runs by itself), or when the slot
        /// above it is lit, lets chips through and no wall lies between them. Every other slot is
        /// shaded.
        /// </summary>
        public static void Reshading()
        {
            if (FieldAssistant.main == null || FieldAssistant.main.field == null)
            {
                return;
            }
            List<SlotGravity> all = FieldAssistant.main.allSlotGravities;
            List<SlotGravity> sorted = new List<SlotGravity>(all);
            // From the top row down, so each slot's upper neighbour is decided first.
            sorted.Sort((a, b) => b.slot.y.CompareTo(a.slot.y));
            foreach (SlotGravity g in sorted)
            {
                Slot s = g.slot;
                // A slot that is not a source has its generator destroyed, at the end of the frame.
                SlotGenerator generator = s.GetComponent<SlotGenerator>();
                bool lit = generator != null && generator.auto;
                if (!lit && s.topSlot != null && !s.topWall)
                {
                    SlotGravity above = s.topSlot.GetComponent<SlotGravity>();
                    lit = above != null && !above.shadow && s.topSlot.gravity;
                }
                g.shadow = !lit;
            }
        }

        void Update()
        {
            if (SessionAssistant.main == null || !SessionAssistant.main.CanIGravity())
            {
                return;
            }
            Chip chip = slot.GetChip();
            if (!CanGiveChip(slot, chip))
            {
                return;
            }

            if (slot.bottomSlot != null && !slot.bottomWall && CanTakeChip(slot.bottomSlot))
            {
                slot.bottomSlot.SetChip(chip);
                return;
            }

            // Sideways only into a shaded slot, so chips falling straight from above keep the
            // priority.
            Slot[] diagonals =
            {
                slot.leftSlot != null ? slot.leftSlot.bottomSlot : null,
                slot.rightSlot != null ? slot.rightSlot.bottomSlot : null
            };
            foreach (Slot target in diagonals)
            {
                if (target == null || !CanTakeChip(target))
                {
                    continue;
                }
                SlotGravity targetGravity = target.GetComponent<SlotGravity>();
                if (targetGravity != null && targetGravity.shadow)
                {
                    target.SetChip(chip);
                    return;
                }
            }
        }

        static bool CanGiveChip(Slot s, Chip chip)
        {
            return chip != null && s.gravity && !s.locked && !s.waitChip
                && !chip.lockGravity && !chip.destroing && !chip.swapping && !chip.move;
        }

        static bool CanTakeChip(Slot s)
        {
            return s.gravity && !s.locked && !s.waitChip && s.GetChip() == null
                && s.GetBlock() == null && s.GetSnail() == null;
        }
    }
}
