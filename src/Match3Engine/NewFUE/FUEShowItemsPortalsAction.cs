/*
 * Supplies its serialized FUESearchPortalsStepData as the step data. The inherited PlayAction
 * casts that data to place the markers and show the popup.
 */
using Assets.Scripts.Cutscene;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsPortalsAction : FUEShowItemsAction
    {
        [SerializeField] protected FUESearchPortalsStepData data;

        public FUEShowItemsPortalsAction()
        {
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }
    }

}
