/*
 * ScriptableObject asset, created from the asset menu, that holds an editable list pairing a
 * friend count with a frendies reward amount.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "FrendiesSettings", menuName = "Scriptable Objects/FrendiesSettings")]
public class FrendiesSettings : ScriptableObject
{
    [System.Serializable]
    public struct FrendiesSet
    {
        public int friendCount;
        public int frendiesReward;
    }

    public List<FrendiesSet> frendiesRewards = new List<FrendiesSet>();
}
