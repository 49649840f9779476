/*
 * Grants a booster and schedules its unlock tutorial, but only when the booster type is unlocked
 * and the player holds none.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class SheduleBoostFUEAction : ScActionBase
    {
        public BoosterType boosterType;

        public override void Start()
        {
            base.Start();
            Schedule();
            
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            Schedule();
        }

        private void Schedule()
        {
            // Example: with a count of 0, the settings' boosterRewardAmount is added and the FUE
            // is scheduled; a count of 1 changes nothing. Because of this check, a repeat call
            // after a grant does nothing.
            if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(boosterType) &&
                MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType) <= 0)
            {
                MonoSingleton<GameController>.Instance.AddBooster(boosterType,
                    ResourceManager.GetGameSettings().boosterRewardAmount);
                FUEController fue = MonoSingleton<GameController>.Instance.FUE;
                fue.ScheduleFUE(fue.GetUnlockBoosterFUEKey(boosterType));
            }
        }
    }
}
