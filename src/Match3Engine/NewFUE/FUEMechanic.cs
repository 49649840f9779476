/*
 * Asset for one tutorial mechanic: analytics step, its list of actions, a play-always flag and
 * tournament steps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [CreateAssetMenu(menuName = "FUE/Create mechanic")]
    public class FUEMechanic : ScriptableObject
    {
        public int analyticsStep;

        [HideInInspector]
        public List<FUEAction> actions = new List<FUEAction>();

        public bool playAlways;
        public int[] tournamentSteps;
    }
}
