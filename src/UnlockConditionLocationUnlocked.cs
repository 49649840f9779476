/*
 * Unlock condition read from XML that holds once the current quest chapter reaches a minimum
 * location index.
 */
using System;
using System.Xml;
using Assets.Scripts.Quests;
using UnityEngine;

public class UnlockConditionLocationUnlocked : UnlockConditionBase
{
    private int _locationIndex;

    public override bool IsFullfilled()
    {
        var currenctChapter = QuestSystem.Instance.GetCurrentChapter();
        // Inclusive comparison: with a configured index of 2, a chapter at location 2 or 3
        // satisfies it.
        return currenctChapter.LocationIndex >= _locationIndex;
    }

    public override bool ReadXml(XmlReader subtree)
    {
        try
        {
            // A missing attribute converts to 0; non-numeric text throws, is logged, and the read
            // returns false.
            _locationIndex = Convert.ToInt32(subtree.GetAttribute("locationindex"));
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return false;
    }
}
