/*
 * Advances a building's construction. The building either progresses at once or starts the parent
 * quest's timer with a progress skin and then saves. Start finishes the step immediately, and
 * ForceFinish runs the same build after the base force-finish.
 */
using Assets.Scripts.Core;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class BuildingBuildAction : ScBuildingBase
    {
        public string ProgressSkin;
        public bool ignoreQuestTimer;

        public BuildingBuildAction()
        {

        }

        public override void Start()
        {
            base.Start();

            Build();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
    
        {

        }


        public override void ForceFinish()
        {
            base.ForceFinish();
            Build();
        }

        private void Build()
        {
            // With no building, Start still finishes the step without changing anything.
            if (Building == null)
                return;
            // Progress is immediate when the timer is ignored or the quest has no duration.
            // Otherwise the quest records which building it is timing, starts its timer, shows the
            // progress skin and saves the game.
            if (ignoreQuestTimer || ParentQuest.Duration == 0)
            {
                GameController.Instance.Locations.ProgressBuilding(BuildingName, ProgressSkin);
            }
            else
            {
                ParentQuest.TimedBuilding = BuildingName;
                ParentQuest.StartTimer();
                Building.ChangeProgressSkin(ProgressSkin);
                StorageController.Instance.SaveAll(false);
            }
        }
    }
}
