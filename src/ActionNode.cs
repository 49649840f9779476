/*
 * A serializable asset for one stage: its name, a weight, an active flag and the list of scripted
 * actions it holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ActionNode : ScriptableObject
{
    public string stageName = "stage";
    public int weight = 1;
    public bool isActive = true;

    [HideInInspector]
    public List<ScBase> actions = new List<ScBase>();
}
