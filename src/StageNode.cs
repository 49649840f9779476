using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An asset of the "settings" bundle holding the stages of one scripted sequence (a quest's cut
/// scene, a character's idle routine, a progress fix). Each stage is an ActionNode with its
/// name, weight and list of actions and conditions.
/// </summary>
[Serializable]
public class StageNode : ScriptableObject
{
    public List<ActionNode> stages = new List<ActionNode>();
}
