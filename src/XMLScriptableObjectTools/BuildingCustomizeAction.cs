/*
 * Opens the customize window for a building, first making the building customizable with its
 * default skin if needed. The step does not finish in Start or Update. It finishes only from the
 * window-close callback, which also starts the parent quest's timer when that applies. ForceFinish
 * calls Customize again after the base force-finish, so it also opens the window.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class BuildingCustomizeAction : ScBuildingBase
    {
        public BuildingCustomizeAction()
        {
        }

        public override void Start()
        {
            base.Start();

            Customize();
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
            Customize();
        }

        private void OnCustomizationWindowClosed(PopupCallbackParameters obj)
        {
            StartQuestTimer();
            Finish();
        }
        
        private void Customize()
        {
            if (Building == null)
                return;
            
            
            // This switch and the default skin are applied only when the building is not already
            // in the Customizeable state. Reopening the window leaves an existing choice in place.
            if(Building.CurrentState != global::Building.State.Customizeable)
            {
                Building.MakeCustomizeable();
                Building.ChangeCustomizeSkin(GetDefaultCustomizeSkin().Name,
                    BuildingTransitionType.MakeCustomizable);
               
            }

            // A missing parent quest is passed to the window as a null id.
            string questId = ParentQuest == null ? null : ParentQuest.Id;
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI")
                .OpenCustomizeBuildingWindow(Building, OnCustomizationWindowClosed, true, questId);
            
            // The save happens when the window opens, before the player has made a choice.
            StorageController.Instance.SaveAll(false);
        }

        private void StartQuestTimer()
        {
            // A completed quest gets no timer, but the callback still finishes the step.
            if (ParentQuest.Status == Quest.State.Complete)
            {
                return;
            }

            // The timer starts only for quests with a positive duration. The building then
            // switches to its progress skin and the game is saved.
            if (Building != null && ParentQuest.Duration > 0)
            {
                ParentQuest.TimedBuilding = BuildingName;
                ParentQuest.StartTimer();
                Building.UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
                StorageController.Instance.SaveAll(false);
            }

           
        }

        private BuildingSkinOption GetDefaultCustomizeSkin()
        {
           return Building.GetDefaultCustomizeSkin();
        }
    }
}
