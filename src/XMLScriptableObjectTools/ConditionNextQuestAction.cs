using System.Xml;
using System;
using Assets.Scripts.Quests;
using System.Collections.Generic;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    /// <summary>
    /// A condition that is true while a quest whose id equals NextQuestName is among the current
    /// day's available quests. It is re-evaluated each Update. Only NextQuestName is read from XML.
    /// </summary>
    public class ConditionNextQuestAction : ScConditionBase
    {
        public string NextQuestName;
        public bool isComplete;

        public ConditionNextQuestAction()
        {

        }

        public override void Update()
            
        {
            List<Quest> questList = QuestSystem.Instance.GetCurrentChapter().GetCurrentDay().GetAvailableQuests();
            // This starts false, so an empty quest list gives false.
            _state = false;
            foreach (Quest quest in questList)
            {
                _state = false;
                // The comparison is exact and case-sensitive against the quest's Id. The loop
                // stops at the first match, so the reset at the top of each pass never undoes a
                // true.
                if (quest.Id == NextQuestName)
                {
                    _state = true;
                    break;
                }
            }
        }

        public override bool ReadXml(XmlReader subtree)
        {
            base.ReadXml(subtree);

            string tagName = string.Empty;
            string tagValue = string.Empty;

            try
            {
                subtree.MoveToContent();

                while (subtree.Read())
                {
                    if (subtree.NodeType != XmlNodeType.Element)
                        continue;

                    // The element name selects the field, and the following node holds its text.
                    tagName = subtree.Name;
                    subtree.Read(); 
                    tagValue = subtree.Value;

                    switch (tagName)
                    {
                        case "nextquestname":
                            NextQuestName = tagValue;
                            break;
                        default:
                            // Unrecognised tags are logged and ignored.
                            Debug.LogFormat("Unknown parameter: {0} : {1}", tagName, tagValue);
                            break;
                    }

                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception while reading is logged, and the method returns false.
                Debug.LogError(ex.Message);
                return false;
            }
        }
    }
}
