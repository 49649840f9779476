/*
 * Tutorial node keyed by name that pairs each level condition with the mechanic at the same index
 * in a parallel list.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;

namespace Match3Engine.NewFUE
{
    public class FUEItem : Node
    {
        public string key;

        public List<FUEMechanic> mechanic = new List<FUEMechanic>();

        public List<LevelCondition> conditions = new List<LevelCondition>();

        /// <summary>
        /// Finds the first condition equal to the given type, key and level and returns the
        /// mechanic at that index, or null if none matches; mechanic must be at least as long as
        /// conditions, or indexing throws.
        /// </summary>
        public FUEMechanic GetMechanic(Match3Engine.Match3Type match3Type, string match3Key, int level)
        {
            LevelCondition lvl = conditions.Find(delegate(LevelCondition last)
            {
                return last.match3Type == match3Type && last.match3TypeKey == match3Key && last.match3Level == level;
            });
            int indexNum = conditions.IndexOf(lvl);
            if (indexNum < 0)
                return default(FUEMechanic);

            return mechanic[indexNum];
        }
    }
}
