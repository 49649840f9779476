using System;
using System.Collections.Generic;
using Assets.Scripts.Quests;
using UnityEngine;

// One kind of garden animal in AnimalsDataBase: its prefab, its ways through the garden (at most
// maxCountOnScene of them are used at once, one animal each), how a bird picks its flight
// (weighted movement types), the delay between respawns, and the quest that brings it to the garden.
[Serializable]
public class AnimalData
{
    [Serializable]
    public class Way
    {
        public Vector3 startPoint;
        public List<WayPoint> wayPoints = new List<WayPoint>();
    }

    [Serializable]
    public class MovementSetting
    {
        public AnimalMovementType type;
        public int weight = 1;
    }

    public string animalName;
    public AnimalType animalType;
    public bool activateAI = true;
    public int maxCountOnScene = 1;
    public MinMaxValue delay;
    public List<Way> ways = new List<Way>();
    public List<MovementSetting> movementSettings = new List<MovementSetting>();

    // The animal comes to the garden once this quest is complete; empty: from the start.
    public string questId;

    // Set while AnimalsController keeps this animal on the scene.
    [NonSerialized]
    public bool isRunning;

    public bool CheckCondition()
    {
        if (string.IsNullOrEmpty(questId))
            return true;

        return MonoSingleton<QuestSystem>.HasInstance && MonoSingleton<QuestSystem>.Instance.IsQuestCompleted(questId);
    }
}
