/*
 * Holds one day's quests keyed by quest id, read from XML, and sorts each quest into a QuestGroup
 * keyed by its GroupId. Groups are created the first time a quest names them. The query methods
 * filter quests by Status; a quest counts as available when it is Available or Building.
 * RunZeroQuests starts Available quests marked Autostart, and Update ticks only the quests that
 * are Building.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System;

namespace Assets.Scripts.Quests
{
    public class Day
    {
        public int Id;
        public string Title;
        public Dictionary<string, Quest> Quests;
        public Dictionary<string, QuestGroup> QuestGroups;
        public Chapter ParentChapter;

        public Day()
        {
            Quests = new Dictionary<string, Quest>();
            QuestGroups = new Dictionary<string, QuestGroup>();
        }

        public static Day ReadXml(XmlReader reader)
        {
            var result = new Day();

            reader.MoveToContent();
            
            // ReadToFollowing finds quest elements at any depth inside this day's subtree. Each
            // one is parsed with this still-filling Day passed in.
            while (reader.ReadToFollowing("quest"))
            {
                if (reader.NodeType != XmlNodeType.Element) continue;
                var quest = Quest.ReadXml(reader.ReadSubtree(), result);
                if (quest != null)
                {
                    result.AddQuest(quest);
                }
            }

            return result;
        }

        public int GetMinKeysAmountForAvailableQuests()
        {
            var availableQuests = GetAvailableQuests();
            // Min throws on an empty sequence, so the empty case is answered first. For example,
            // available quests priced 3 and 5 give 3, and no available quests give 0.
            return availableQuests.Count <= 0 ? 0 : availableQuests.Min(x => x.PriceStars);
        }

        public List<Quest> GetAvailableQuests()
        {
            var result = new List<Quest>();

            foreach (var quest in Quests.Values)
            {
                // Building quests count as available as well, so a quest already in progress stays
                // in this list and in the price minimum.
                if (quest.Status == Quest.State.Available || quest.Status == Quest.State.Building)
                {
                    result.Add(quest);
                }
            }

            return result;
        }

        public bool IsAllQuestsCompleted()
        {
            // All returns true on an empty collection, so a day with no quests counts as fully
            // completed.
            return Quests.Values.All(x => x.Status == Quest.State.Complete);
        }

        public List<QuestGroup> GetAvailableQuestGroups()
        {
            var result = new List<QuestGroup>();
            foreach (var questGroup in QuestGroups.Values)
            {
                // A group counts as available when GetAvalailableQuest returns a quest.
                // GetCompletedQuestGroups uses the opposite test, so between them the two lists
                // cover every group exactly once.
                if (questGroup.GetAvalailableQuest() != null)
                {
                    result.Add(questGroup);
                }
            }

            return result;
        }

        public List<Quest> GetCompletedQuests()
        {
            var result = new List<Quest>();

            foreach (var quest in Quests.Values)
            {
                if (quest.Status == Quest.State.Complete)
                {
                    result.Add(quest);
                }
            }

            return result;
        }

        public List<QuestGroup> GetCompletedQuestGroups()
        {
            var result = new List<QuestGroup>();
            foreach (var questGroup in QuestGroups.Values)
            {
                if (questGroup.GetAvalailableQuest() == null)
                {
                    result.Add(questGroup);
                }
            }

            return result;
        }

        public void RunZeroQuests()
        {
            foreach (var quest in Quests.Values)
            {
                // Only quests that are both Available and flagged Autostart are started. The
                // others wait for the player.
                if (quest.Status == Quest.State.Available && quest.Autostart)
                {
                    UnityEngine.Debug.Log("AUTO-START QUEST " + quest.Id);
                    quest.Start();
                }
            }
        }

        public void Update()
        {
            foreach (var quest in Quests.Values)
            {
                // Quests in any state other than Building get no per-frame update.
                if (quest.Status == Quest.State.Building)
                {
                    quest.Update();
                }
            }
        }
        public int GetTotalQuestsCount()
        {
            return Quests.Count;
        }

        public int GetCompletedQuestsCount()
        {
            return Quests.Count(x => x.Value.Status == Quest.State.Complete);
        }

        void AddQuest(Quest quest)
        {
            // Dictionary.Add throws on a duplicate key, so two quests with the same id in one day
            // stop ReadXml with an exception.
            Quests.Add(quest.Id, quest);
            var groupId = quest.GroupId;
            if (!QuestGroups.ContainsKey(groupId))
            {
                // The group is created when the first quest naming this GroupId is added. Later
                // quests with the same GroupId are appended to that group.
                QuestGroups.Add(groupId, new QuestGroup(groupId));
            }

            QuestGroups[groupId].AddQuest(quest);
        }
    }
}
