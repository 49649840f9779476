/*
 * Unlock condition that checks a comma-separated list of quests against an expected completion
 * state for each. ReadXml fills two parallel lists from the questname and completed attributes,
 * and IsFullfilled walks them by index, requiring every quest to exist and to match its expected
 * state.
 */
using Assets.Scripts.Quests;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class UnlockConditionQuestCompleted : UnlockConditionBase
{
    private List<string> _questsNames;
    /// <summary>
    /// Expected state per quest, aligned by index with the quest names; true means the quest must
    /// be complete.
    /// </summary>
    private List<bool> _questsStatus = new List<bool>();

    public override bool IsFullfilled()
    {
        for (int i = 0; i < _questsNames.Count; i++ )
        {
            Quest quest = QuestSystem.Instance.GetQuestByName(_questsNames[i]);
            // Any quest name that cannot be resolved makes the whole condition fail.
            if (quest == null)
            {
                return false;
            }

            // Fails when a quest expected complete is not, or one expected incomplete is; for
            // questname="a,b" completed="true,false", only a complete with b unfinished passes.
            if (_questsStatus[i] && quest.Status != Quest.State.Complete || !_questsStatus[i] && quest.Status == Quest.State.Complete)
            {
                return false;
            }
        }
        return true;
    }

    public override bool ReadXml(XmlReader subtree)
    {
        try
        {
            // Split does not trim, so names must be comma-separated without surrounding spaces to
            // match quest names.
            _questsNames = new List<string>(subtree.GetAttribute("questname").Split(new char[] { ',' }));
            string subTaskComplitionStatus = subtree.GetAttribute("completed");
            // With no completed attribute every listed quest is expected to be complete.
            if (string.IsNullOrEmpty(subTaskComplitionStatus))
            {
                for (int i = 0; i < _questsNames.Count; i++)
                {
                    _questsStatus.Add(true);
                }
            }
            else
            {
                string[] questsStatusStr = subTaskComplitionStatus.Split(new char[] { ',' });
                for (int i = 0; i < questsStatusStr.Length; i++)
                {
                    // bool.Parse accepts only true or false text, case-insensitive; anything else
                    // throws, is logged, and the read returns false.
                    _questsStatus.Add(bool.Parse(questsStatusStr[i]));
                }
            }

            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
        return false;
    }
}
