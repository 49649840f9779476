/*
 * SceneSlot wraps a board Slot and reports its position in world, screen and UI-camera space, plus
 * its Collider2D; FUESequenceController is the base FUEController with nothing added.
 */
using UnityEngine;

namespace Match3Engine
{
    public class SceneSlot
    {
        private Slot slot;
        private Vector3 slotWorldPosition;
        private Vector3 slotPosition;
        private Collider2D collider;

        public SceneSlot(Slot _slot)
        {
            slot = _slot;
        }

        public SceneSlot()
        {
        }

        public Slot Slot
        {
            get
            {
                return slot;
            }

            set
            {
                slot = value;
            }
        }

        public Vector3 SlotWorldPosition
        {
            get
            {
                // Each read refreshes the cached value from the slot. Once the slot is gone, the
                // last value read is returned, or zero if none was ever read.
                if (slot)
                {
                    slotWorldPosition = FieldCamera.WorldToScreenPoint(slot.transform.position);
                }
                return slotWorldPosition;
            }
        }

        public Vector3 SlotPosition
        {
            get
            {
                if (slot)
                {
                    slotPosition = slot.transform.position;
                }
                return slotPosition;
            }
        }


        public Vector3 SlotPositionUI
        {
            get
            {
                // Converts from world to screen through the field camera, then from screen to
                // world through the UI camera; without a UI camera, the plain world position is
                // returned.
                Camera cam = UIMainController.Instance.GetUICamera();
                if (cam != null)
                    return UIMainController.Instance.GetUICamera().ScreenToWorldPoint(SlotWorldPosition);
                else
                    return SlotPosition;
            }
        }

        public Collider2D Collider
        {
            get
            {
                // The collider is looked up once and then cached while it is non-null.
                if (!collider && slot)
                {
                    collider = slot.GetComponent<Collider2D>();
                }
                return collider;
            }
        }
    }

    public class FUESequenceController : FUEController
    {

    }
}
