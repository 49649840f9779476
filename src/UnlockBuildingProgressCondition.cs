/*
 * Unlock condition read from XML that holds once a named building is wearing a specific skin.
 */
using System;
using System.Xml;
using CharacterSystem;
using UnityEngine;
using Object = UnityEngine.Object;

public class UnlockBuildingProgressCondition : UnlockConditionBase
{
    private string _buildingId;
    private string _skinId;
    public override bool IsFullfilled()
    {
        Building building = GameController.Instance.Locations.GetBuildingByName(_buildingId);
        // A building that cannot be found counts as not fulfilled rather than throwing.
        if (building == null)
            return false;
        return building.CurrentSkin == _skinId;
    }

    public override bool ReadXml(XmlReader subtree)
    {
        try
        {
            // GetAttribute returns null for an absent attribute instead of throwing, so a missing
            // id still reports a successful read.
            _buildingId = subtree.GetAttribute("buildingId");
            _skinId = subtree.GetAttribute("skinId");
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return false;
    }
}
