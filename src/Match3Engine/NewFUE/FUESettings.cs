/*
 * Asset holding a switch that turns tutorials off and the list of tutorial items searched by
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [CreateAssetMenu(menuName = "FUE/FUESettings")]
    public class FUESettings : ScriptableObject
    {
        public bool disableFUE;
        [HideInInspector]
        public List<FUEItem> settings = new List<FUEItem>();
        /// <summary>
        /// Returns the first item that has any condition equal to level, type and key, or null; a
        /// later item with the same condition is never returned.
        /// </summary>
        public FUEItem GetFUE(int level, Match3Engine.Match3Type match3Type, string match3Key)
        {
            return settings.Find(delegate(FUEItem last)
            {
                return last.conditions.Find(delegate(LevelCondition LevelCondition)
                {
                    return LevelCondition.match3Level == level && LevelCondition.match3Type == match3Type && LevelCondition.match3TypeKey == match3Key;
                }) != null;
            });
        }
    }
}
