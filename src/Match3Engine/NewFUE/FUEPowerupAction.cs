/*
 * Base class for steps that track a center slot and a near slot and need their swap midpoint.
 * Subclasses must set both fields before calling either helper.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class FUEPowerupAction : FUEAction
    {
        protected SceneSlot centerSlot;
        protected SceneSlot nearSlot;

        protected FUEPowerupAction()
        {
        }

        protected virtual Vector3 GetCenterOfSwap()
        {
            return (centerSlot.SlotWorldPosition + nearSlot.SlotWorldPosition) * 0.5f;
        }

        protected virtual Vector3 GetCenterOfSwapUI()
        {
            return (centerSlot.SlotPositionUI + nearSlot.SlotPositionUI) * 0.5f;
        }
    }
}
