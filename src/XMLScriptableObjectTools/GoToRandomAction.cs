/*
 * Factory action that, when fetched, builds a new GoToAction aimed at a randomly chosen waypoint
 * from points. It copies the character, facing direction, speed, DoNotWaitForFinish and parent
 * quest onto that new action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CharacterSystem;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class GoToRandomAction : ScActionBase
    {
        public string characterName = "Alice";
        public List<string> points = new List<string>();
        public int directionToLookAfter;
        public float speed = 2f;

        public override ScActionBase GetAction(Assets.Scripts.Quests.Quest ParentQuest)
        {
            // A fresh instance on each call, so repeated fetches can target different points.
            GoToAction action = ScriptableObject.CreateInstance<GoToAction>();

            action.characterName = characterName;
            action.directionToLookAfter = directionToLookAfter;
            // Stays at the world origin if points is empty, the chosen entry is empty, or no
            // waypoint has that name.
            action.target = Vector3.zero;

            if (points.Count > 0)
            {
                // Range with int bounds excludes the max, so with three points the index is 0, 1
                // or 2.
                var point = points[UnityEngine.Random.Range(0, points.Count)];
                if (!string.IsNullOrEmpty(point))
                {
                    foreach (WaypointPathfinder waypointPathfinder in PathfinderManager.Instance.waypointPathfinders)
                    {
                        WaypointNode node = waypointPathfinder.Map.FirstOrDefault(x => x.nodeName == point);
                        if (node != default(WaypointNode))
                        {
                            action.target = node.position;
                            break;
                        }
                    }
                }
            }
            action.speed = speed;
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.ParentQuest = ParentQuest;
            return action;
        }
    }
}
