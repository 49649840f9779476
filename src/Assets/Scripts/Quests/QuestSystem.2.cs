using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using Assets.Scripts.Server;
using CharacterSystem;

namespace Assets.Scripts.Quests
{
    public class QuestSystem : MonoSingleton<QuestSystem>
    {
        public Dictionary<string, Chapter> Chapters = new Dictionary<string, Chapter>(); // Chapters of the game
        public Dictionary<string, EventPack> EventPacks = new Dictionary<string, EventPack>(); // Event packs
        public Dictionary<string, Quest> AllQuests; // All quests from all chapters
        public Dictionary<string, QuestGroup> AllQuestGroups; // All questgroups from all chapters
        public string CurrentChaperId; // Active chapter id
        private EventPack[] eventPacksUnlockedNow;

        public int MaxLocationIndex { get; private set; }

        protected override void Init()
        {
        }

        public void Initialize()
        {
            Chapters = new Dictionary<string, Chapter>();
            EventPacks = new Dictionary<string, EventPack>();
            AllQuests = new Dictionary<string, Quest>();
            AllQuestGroups = new Dictionary<string, QuestGroup>();
            ReadXml();

            if (StorageController.Instance.isReady)
            {
                StorageController.Instance.ApplyQuestProgress();
            }

            ApplyFixes();
            eventPacksUnlockedNow = EventPacks.Values.ToArray();
        }

        public void TryRunZeroQuests()
        {
            RunZeroQuests();
            CheckForNextDay();//Вдруг все квесты в первом дне чаптера уже выполнялись
        }

        private void ApplyFixes()
        {
            if (ActionManager.Instance != null)
                ActionManager.Instance.ApplyFixes();
        }

        public bool ReadXml()
        {
            TextAsset textAsset = AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, "quests");

            if (!textAsset)
            {
                Debug.Log("Problem loading XML");
                return false;
            }

            int chapterNo = 1;
            MemoryStream memoryStream = new MemoryStream(textAsset.bytes);
            XmlReader reader = XmlReader.Create(memoryStream);
            reader.MoveToContent();
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            case ("mainstory"):
                                XmlReader subtree = reader.ReadSubtree();

                                while(subtree.ReadToFollowing("chapter"))
                                {                    			
                                    if (subtree.NodeType == XmlNodeType.Element)
                                    {
                                        switch (subtree.Name)
                                        {
                                            case ("chapter"):
                                                    Chapter chapter = Chapter.ReadXml(subtree.ReadSubtree());
                                                    chapter.No = chapterNo;
                                                    Chapters.Add(chapter.Id, chapter);
                                                    chapterNo++;
                                                break;
                                        }
                                    }
                                }//End of mainstory iteration
                                break;
                            case ("events"):
                                XmlReader subtreeEvent = reader.ReadSubtree();
                                while (subtreeEvent.ReadToFollowing("eventpack"))
                                {
                                    if (subtreeEvent.NodeType == XmlNodeType.Element)
                                    {
                                        switch (subtreeEvent.Name)
                                        {
                                            case ("eventpack"):
                                                var eventPack = EventPack.ReadXml(subtreeEvent.ReadSubtree());
                                                if (eventPack != null)
                                                {
                                                    EventPacks.Add(eventPack.Id, eventPack);
                                                }
                                                break;
                                        }
                                    }
                                }//End of events iteration
                                break;
                        }
                        break;					
                }			
            }

            if (Chapters.Count > 0)
            {
                CurrentChaperId = Chapters.First().Key;
                CollectAllQuests();
                CollectAllQuestGroups();
                UpdateQuestsRelations();
                MaxLocationIndex = Chapters.Values.Max(x => x.LocationIndex);

                return true;
            }

            return false;
        }

        public void SaveProgress()
        {
            StorageController.Instance.SaveAll(false);
        }

        public List<EventPack> GetCurrentEventPacks()
        {
            var eventPacksList = new List<EventPack>();
            foreach( KeyValuePair<string, EventPack> entry in EventPacks )
                eventPacksList.Add(entry.Value);

            return eventPacksList;
        }

        public List<EventPack> GetUnlokedEventPacks()
        {
            var eventPacksList = new List<EventPack>();
            foreach (KeyValuePair<string, EventPack> entry in EventPacks)
                if (entry.Value.IsEventPackUnlocked())
                    eventPacksList.Add(entry.Value);

            return eventPacksList;
        }

        public int GetUnlockedEventPackQuestsCount()
        {
            int result = 0;

            var unlockedEventPacks = GetUnlokedEventPacks();

            for (int i = 0; i < unlockedEventPacks.Count; i++)
            {
                var eventQuests = unlockedEventPacks[i].GetQuestGroupsList();

                for (int q = 0; q < eventQuests.Count; q++)
                    result++;
            }

            return result;
        }

        public int GetUnlockedEventPackCompletedQuestsCount()
        {
            int result = 0;

            var unlockedEventPacks = GetUnlokedEventPacks();

            for (int i = 0; i < unlockedEventPacks.Count; i++)
            {
                var eventQuests = unlockedEventPacks[i].GetQuestGroupsList();

                for (int q = 0; q < eventQuests.Count; q++)
                    if (eventQuests[q].GroupIsCompleted())
                        result++;
            }

            return result;
        }


        public Chapter GetCurrentChapter()
        {
            if (Chapters.ContainsKey(CurrentChaperId))
                return Chapters[CurrentChaperId];
            return null;
        }

        public bool NextChapter()
        {
            int currentChapterNo = 0;
            if (Chapters.ContainsKey(CurrentChaperId))
            {
                currentChapterNo = Chapters[CurrentChaperId].No;

                foreach (KeyValuePair<string, Chapter> entry in Chapters)
                {
                    if (entry.Value.No == currentChapterNo + 1)
                    {
                        Debug.Log("Next chapter is " + entry.Key);
                        CurrentChaperId = entry.Key;


                        RunZeroQuests();
                        GameController.Instance.OnChapterSwitch();

                        if (AnalyticsController.HasInstance)
                            AnalyticsController.Instance.TrackLocationUnlocked(CurrentChaperId);

                        return true;
                    }
                }
            }

            return false;
        }

        public void CollectAllQuests()
        {
            foreach (KeyValuePair<string, Chapter> entry in Chapters)
            {
                foreach (KeyValuePair<int, Day> entry2 in entry.Value.Days)
                {
                    foreach (KeyValuePair<string, Quest> entry3 in entry2.Value.Quests)
                    {
                        AllQuests.Add(entry3.Key, entry3.Value);
                    }
                }
            }

            foreach (KeyValuePair<string, EventPack> entry in EventPacks)
            {
                foreach (KeyValuePair<string, Quest> entry2 in entry.Value.EventPackQuests)
                {
                    AllQuests.Add(entry2.Key, entry2.Value);
                }
            }
        }

        public void CollectAllQuestGroups()
        {
            foreach (KeyValuePair<string, Chapter> entry in Chapters)
            {
                foreach (KeyValuePair<int, Day> entry2 in entry.Value.Days)
                {
                    foreach (KeyValuePair<string, QuestGroup> entry3 in entry2.Value.QuestGroups)
                    {
                        AllQuestGroups.Add(entry3.Key, entry3.Value);
                    }
                }
            }

            foreach (KeyValuePair<string, EventPack> entry in EventPacks)
            {
                foreach (KeyValuePair<string, QuestGroup> entry2 in entry.Value.QuestGroups)
                {
                    AllQuestGroups.Add(entry2.Key, entry2.Value);
                }
            }
        }

        public Quest GetQuestByName(string name)
        {

            if (AllQuests.ContainsKey(name))
                return AllQuests[name];

            return null;
        }

        //Returns fullname (Chapter_1_Day_1_Quest_1) by sorting text
        public string GetQuestFullNameByPart(string namePart)
        {
            foreach (KeyValuePair<string, Quest> entry3 in AllQuests)
            {
                if (entry3.Value.Id.IndexOf(namePart, StringComparison.OrdinalIgnoreCase) >= 0)
                    return entry3.Value.Id;
            }

            return null;
        }

        public QuestGroup GetQuestGroupByGroupId(string groupId)
        {
            foreach (KeyValuePair<string, QuestGroup> entry3 in AllQuestGroups)
            {
                if (entry3.Value.GroupId == groupId)
                    return entry3.Value;
            }

            return null;
        }

        public void RunZeroQuests()
        {
            var currentChapter = GetCurrentChapter();

            if (currentChapter != null)
                currentChapter.RunZeroQuests();

            var unlockedEventPacks = GetUnlokedEventPacks();

            foreach (var eventPack in unlockedEventPacks)
                eventPack.RunZeroQuests();
        }

        public void CheckForNextDay()
        {
            var currentChapter = GetCurrentChapter();
            var currentDay = currentChapter.GetCurrentDay();

            if (currentDay.IsAllQuestsCompleted())
                currentChapter.NextDay();
        }


        public Quest GetAnyAvailableQuest()
        {
            var currentChapter = GetCurrentChapter();
            var currentDay = currentChapter.GetCurrentDay();
            var availableQuests = currentDay.GetAvailableQuests();

            if (availableQuests.Count > 0)
                return availableQuests.First();

            return null;
        }


        public void Update()
        {
            Chapter currentChapter = GetCurrentChapter();
            if (currentChapter != null)
                currentChapter.Update();

            if (eventPacksUnlockedNow == null)
                return;

            for (int i = 0; i < eventPacksUnlockedNow.Length; i++)
            {
                eventPacksUnlockedNow[i].Update();
            }
        }

        /// <summary>
        /// Counts amount of time each quest required as a prerequisite
        /// </summary>
        public void UpdateQuestsRelations()
        {
            foreach (KeyValuePair<string, Quest> entry in AllQuests)
            {
                entry.Value.RequiredQuests = 0;
            }

            foreach (KeyValuePair<string, Quest> entry in AllQuests)
            {
                var q = entry.Value;
                if (q.QuestsOnStart.Count > 0)
                {
                    foreach (string q1 in q.QuestsOnStart)
                    {
                        if (AllQuests.ContainsKey(q1))
                            AllQuests[q1].RequiredQuests++;
                    }
                }
                if (q.QuestsOnFinish.Count > 0)
                {
                    foreach (string q1 in q.QuestsOnFinish)
                    {
                        if (AllQuests.ContainsKey(q1))
                            AllQuests[q1].RequiredQuests++;
                    }
                }
            }

            foreach (var entry in AllQuests)
            {
                if (entry.Value.RequiredQuests == 0)
                {
                    entry.Value.Status = Quest.State.Available;
                }
            }
        }

        public bool IsQuestCompleted(string questId)
        {
            var quest = GetQuestByName(questId);
            if (quest != null && quest.Status == Quest.State.Complete)
                return true;

            return false;
        }
    }
}
