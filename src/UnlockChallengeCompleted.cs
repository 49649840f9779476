/*
 * Unlock condition read from XML that holds once a given daily challenge is recorded as completed.
 */
using System;
using System.Xml;
using UnityEngine;
using Assets.Scripts.Core;

public class UnlockChallengeCompleted : UnlockConditionBase
{
    private string _challengeId;

    public override bool IsFullfilled()
    {
        // Without a storage controller or its challenge history the condition is simply unmet.
        if (!StorageController.HasInstance || StorageController.Instance.DCHistory == null)
        {
            return false;
        }

        DailyChallengeHistoryItem item = StorageController.Instance.DCHistory.GetItemById(_challengeId);

        // An unknown challenge id and any state other than Completed both yield false.
        return item != null && item.CurrentState == DailyChallengeState.Completed;
    }

    public override bool ReadXml(XmlReader subtree)
    {
        try
        {
            // Attribute names are case-sensitive, so this one must be written entirely in
            // lowercase in the XML.
            _challengeId = subtree.GetAttribute("challengeid");

            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        return false;
    }
}
