/*
 * Unlock condition read from XML that holds once the reached match-3 level meets a minimum.
 */
using System;
using System.Xml;
using UnityEngine;

public class UnlockConditionMatch3LevelCompleted : UnlockConditionBase
{
    public int match3LevelIndex; // Min match3 level to trigger an event completion

    public override bool IsFullfilled()
    {
        var levelWin = GameController.Instance.GetMatch3Level();
        // Inclusive: with minmatch3level 5, a returned level of 5 already satisfies the condition.
        return levelWin >= match3LevelIndex;
    }

    public override bool ReadXml(XmlReader subtree)
    {
        try
        {
            // A missing attribute converts to 0; non-numeric text throws, is logged, and the read
            // returns false.
            match3LevelIndex = Convert.ToInt32(subtree.GetAttribute("minmatch3level"));
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return false;
    }
}
