/*
 * Base class for tutorial steps that work on two board slots and a set of slots the player may
 * use. It turns the grid coordinates in the step data into SceneSlot wrappers. It can turn
 * colliders on or off for the allowed slots. It also computes the midpoint and the arrow
 * orientation for a swap between the two main slots. InitSlots must run first, because every other
 * helper reads the fields it fills.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class FUEBaseSlotAction : FUEAction
    {
        /// <summary>
        /// Grid coordinates for the center slot, the near slot and the allowed slots, all read by
        /// InitSlots.
        /// </summary>
        [SerializeField] protected FUESlotStepData data;

        protected SceneSlot centerSlot;
        protected SceneSlot nearSlot;
        protected List<SceneSlot> availSlots;

        protected FUEBaseSlotAction()
        {
        }

        /// <summary>
        /// Scans every slot and compares its integer x and y with the vector's components, so the
        /// components must be whole numbers. Returns null when no slot matches.
        /// </summary>
        protected virtual Slot FindSlot(Vector2 position)
        {
            return FieldAssistant.main.allSlots.Find(slot => slot.x == position.x && slot.y == position.y);
        }

        protected virtual void InitSlots()
        {
            // The center and near slots are wrapped without the match check applied to the allowed
            // slots below.
            var left = FindSlot(data.centerSlot);
            var right = FindSlot(data.nearSlot);

            this.centerSlot = new SceneSlot(left);
            this.nearSlot = new SceneSlot(right);

            this.availSlots = new List<SceneSlot>();
            for (var i = 0; i < data.availSlots.Count; i++)
            {
                var find = FindSlot(data.availSlots[i]);
                // Coordinates with no matching slot are skipped, so availSlots can be shorter than
                // data.availSlots.
                if (!find) continue;
                var availSlot = new SceneSlot(find);
                this.availSlots.Add(availSlot);
            }
        }

        protected virtual void SetAvailColliders(bool state)
        {
            // Relies on InitSlots having created availSlots.
            for (var i = 0; i < availSlots.Count; i++)
            {
                availSlots[i].Collider.enabled = state;
            }
        }
        
        /// <summary>
        /// Midpoint of the two slots, e.g. (2,3,0) and (3,3,0) give (2.5,3,0).
        /// </summary>
        protected virtual Vector3 GetCenterOfSwap()
        {
            return (centerSlot.SlotWorldPosition + nearSlot.SlotWorldPosition) * 0.5f;
        }
        
        protected virtual Vector3 GetCenterOfSwapUI()
        {
            return (centerSlot.SlotPositionUI + nearSlot.SlotPositionUI) * 0.5f;
        }

        /// <summary>
        /// Rows differ, e.g. (4,2) and (4,3): a vertical swap, so the arrow turns 90 degrees about
        /// Z. The same row gives 0. A missing slot falls back to 90.
        /// </summary>
        protected virtual Vector3 GetArrowRotation()
        {
            if (this.centerSlot.Slot && this.nearSlot.Slot)
            {
                if (this.centerSlot.Slot.y != this.nearSlot.Slot.y)
                {
                    return new Vector3(0f, 0f, 90f);
                }
                return new Vector3(0f, 0f, 0f);
            }
            else
            {
                return new Vector3(0f, 0f, 90f);
            }
        }
    }
}
