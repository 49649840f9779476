/*
 * Unlock condition read from XML that holds once a named element in the MagicBox shop is marked
 * unlocked.
 */
using System;
using System.Xml;
using UnityEngine;

public class UnlockQuestCondition : UnlockConditionBase
{
    private string _elementId;

    public override bool IsFullfilled()
    {
        if (!GameController.HasInstance)
        {
            return false;
        }

        var currentElement = GameController.Instance.MagicBox.GetShopElementByName(_elementId);
        // An unknown element id is logged as an error and treated as still locked.
        if (currentElement == null)
        {
            Debug.LogError("Cannot find " + _elementId);
            return false;
        }

        return currentElement.Unlocked;
    }

    public override bool ReadXml(XmlReader subtree)
    {
        try
        {
            _elementId = subtree.GetAttribute("elementId");
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        return false;
    }
}
