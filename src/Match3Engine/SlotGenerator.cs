/*
 * Puts a new chip into its slot whenever the slot is empty, as the chip source at the top of a
 * column. Pieces that want to be born in place of a random chip subscribe to GenerationHandler,
 * which runs first; if the slot is still empty afterwards a random chip from ChipSet appears just
 * above the slot and falls in. OnChipGenerated tells level logics that a chip was born.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public class SlotGenerator : MonoBehaviour
    {
        public static event Action<SlotGenerator> GenerationHandler;
        public static event Action<SlotGenerator> OnChipGenerated;

        /// <summary>
        /// Generates by itself; a generator without it waits to be told.
        /// </summary>
        public bool auto;
        /// <summary>
        /// How far above the slot a new chip appears.
        /// </summary>
        public float birthOffset = 0.7f;

        [HideInInspector]
        public Slot slot;
        [HideInInspector]
        public SlotForChip slotForChip;

        void Awake()
        {
            slot = GetComponent<Slot>();
            slotForChip = GetComponent<SlotForChip>();
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allSlotGenerators.Add(this);
            }
        }

        void OnDestroy()
        {
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allSlotGenerators.Remove(this);
            }
        }

        void Update()
        {
            if (!auto || SessionAssistant.main == null || !SessionAssistant.main.isPlaying)
            {
                return;
            }
            if (!SessionAssistant.main.CanIGravity())
            {
                return;
            }
            if (slotForChip.GetChip() != null || !slot.gravity || slot.locked || slot.waitChip || slot.GetBlock() != null)
            {
                return;
            }
            Generate();
        }

        public Chip Generate()
        {
            if (GenerationHandler != null)
            {
                GenerationHandler(this);
            }
            Chip chip = slotForChip.GetChip();
            if (chip == null)
            {
                chip = FieldAssistant.main.GetNewRandomChip(slot.x, slot.y, transform.position + new Vector3(0, birthOffset, 0));
            }
            if (chip == null)
            {
                return null;
            }
            chip.movementID = SessionAssistant.main.GetMovementID();
            if (OnChipGenerated != null)
            {
                OnChipGenerated(this);
            }
            return chip;
        }
    }
}
