/*
 * Serializable tutorial step data, layered so that each type adds fields to FUEBaseStepData.
 * FUEWithAdditionalItemsStepData adds extra items and their offsets, and FUESlotStepData adds
 * board slot coordinates. The two simple classes add nothing of their own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [Serializable]
    public abstract class FUEBaseStepData
    {
        public string popupTextKey;
        /// <summary>
        /// Actions read index 0, so the list needs at least one entry; FUEUseEnergyAction also
        /// reads index 1, so its data needs two.
        /// </summary>
        public List<Vector2> popupShownPositions;
        public Vector2 popupHidePositions;
        public FUEMaskProperties maskProperties;

        /// <summary>
        /// Projects the world origin and the point with slotOffset on every axis to the screen, and
        /// divides their pixel distance by 135. A distance of 135 pixels gives 1 and 270 gives 2.
        /// Actions pass the result to their mask and item sizes.
        /// </summary>
        public virtual float GetScale()
        {
            Vector3 slotPosition = FieldCamera.WorldToScreenPoint(Vector3.one * FieldAssistant.main.slotOffset);
            Vector3 fieldPoint = FieldCamera.WorldToScreenPoint(Vector3.zero);
            float distance = Vector3.Distance(slotPosition, fieldPoint);

            return distance / 135f;
        }
    }

    [System.Serializable]
    public class FUESimpleStepData : FUEBaseStepData
    {
        public FUESimpleStepData()
        {

        }
    }

    [System.Serializable]
    public class FUESimpleWithAdditionalItemsStepData : FUEWithAdditionalItemsStepData
    {
        public FUESimpleWithAdditionalItemsStepData()
        {

        }
    }

    [System.Serializable]
    public class FUESlotStepData : FUEWithAdditionalItemsStepData
    {
        public Vector2 centerSlot;
        public Vector2 nearSlot;
        public List<Vector2> availSlots;

        public FUESlotStepData()
        {

        }
    }

    [System.Serializable]
    public abstract class FUEWithAdditionalItemsStepData : FUEBaseStepData
    {
        /// <summary>
        /// Offsets pair with items by index. Where actions read them, an item past the end of the
        /// offset list gets a zero offset.
        /// </summary>
        public List<AdditionalItem> additionalItems = new List<AdditionalItem>();
        public List<Vector2> additionalItemsOffset = new List<Vector2>();

        protected FUEWithAdditionalItemsStepData()
        {

        }
    }
}
