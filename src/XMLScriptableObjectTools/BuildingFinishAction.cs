/*
 * Completes a building's timed build, refreshes its skin with the progress transition and saves
 * the game. Start finishes the step immediately, and ForceFinish repeats the same completion after
 * the base force-finish.
 */
using Assets.Scripts.Core;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class BuildingFinishAction : ScBuildingBase
    {
        public string ProgressSkin;

        public BuildingFinishAction()
        {
        }

        public override void Start()
        {
            base.Start();
            FinishTimedBuild();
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

            FinishTimedBuild();
        }

        private void FinishTimedBuild()
        
        {
            // With no building, nothing is completed or saved.
            if (Building == null)
                return;

            Building.FinishTimedBuild();
            Building.UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
            StorageController.Instance.SaveAll(false);
        }
    }
}
