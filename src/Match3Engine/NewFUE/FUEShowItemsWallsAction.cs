/*
 * Supplies its serialized FUESearchWallsStepData as the step data. The inherited PlayAction casts
 * that data to place the markers and show the popup.
 */
using Assets.Scripts.Cutscene;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine.NewFUE
{
    [NodeGroup("Action")]
    public class FUEShowItemsWallsAction : FUEShowItemsAction
    {
        [SerializeField] protected FUESearchWallsStepData data;

        public FUEShowItemsWallsAction()
        {
        }

        public override FUEBaseStepData GetActionData()
        {
            return data;
        }
    }
}
