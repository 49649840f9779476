using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [Serializable]
    public abstract class FUEBaseStepData
    {
        public string popupTextKey;
        public List<Vector2> popupShownPositions;
        public Vector2 popupHidePositions;
        public FUEMaskProperties maskProperties;

        public virtual float GetScale()
        {
            Vector3 slotPosition = FieldCamera.WorldToScreenPoint(Vector3.one * FieldAssistant.main.slotOffset);
            Vector3 fieldPoint = FieldCamera.WorldToScreenPoint(Vector3.zero);
            float distance = Vector3.Distance(slotPosition, fieldPoint);

            return distance / 135f;
        }
    }
}
