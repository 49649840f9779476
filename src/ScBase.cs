using System;
using UnityEngine;

/// <summary>
/// Base of every node an ActionNode holds in its list: the quest and cutscene actions
/// (ScActionBase) and the conditions that gate a stage (ScConditionBase). The nodes are
/// ScriptableObjects, filled from the "settings" bundle's StageNode assets.
/// </summary>
[Serializable]
public class ScBase : ScriptableObject
{
}
