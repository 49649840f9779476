/*
 * Loads quest data from the "quests" settings XML into chapters and event packs, indexes every
 * quest and quest group, and drives quest state changes at runtime. QuestSystem parses the file
 * and numbers chapters in file order. It then builds AllQuests and AllQuestGroups and counts, for
 * each quest, how many other quests name it in their start or finish lists. A quest starts Locked
 * and becomes Available once that count reaches zero. Start moves it to Building, and Complete
 * moves it to Complete and releases one reference on each quest it links to. Timed quests work
 * with a Building found by name, and QuestSystem's per-frame Update ticks the current chapter and
 * the event packs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Scripts.Cutscene;
using UnityEngine;
using Assets.Scripts.Quests;
using System.IO;
using Assets.Scripts.Core;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using CharacterSystem;

namespace Assets.Scripts.Quests
{   
    /// <summary>
    /// Singleton through MonoSingleton. Quest.Start, Complete, StartTimer and SkipTimer reach it
    /// through QuestSystem.Instance, so it must exist and be initialized before quests change
    /// state.
    /// </summary>
    public class QuestSystem : MonoSingleton<QuestSystem>
    {
        public Dictionary<string, Chapter> Chapters = new Dictionary<string, Chapter>(); // Chapters of the game
        public Dictionary<string, EventPack> EventPacks = new Dictionary<string, EventPack>(); // Event packs
        public Dictionary<string, Quest> AllQuests = new Dictionary<string, Quest>(); // All quests from all chapters
        /// <summary>
        /// Unlike the other three collections this one has no initializer, so it stays null until
        /// Initialize creates it. CollectAllQuestGroups therefore needs Initialize to have run
        /// first.
        /// </summary>
        public Dictionary<string, QuestGroup> AllQuestGroups; // All questgroups from all chapters
        /// <summary>
        /// Key into Chapters for the active chapter. ReadXml sets it to the first chapter and
        /// NextChapter advances it.
        /// </summary>
        public string CurrentChaperId; // Active chapter id
        /// <summary>
        /// Filled with every event pack, whether unlocked or not, at the end of Initialize. Update
        /// skips pack ticking while it is null.
        /// </summary>
        private EventPack[] eventPacksUnlockedNow;

        /// <summary>
        /// Largest LocationIndex over all chapters, computed once after parsing.
        /// </summary>
        public int MaxLocationIndex { get; private set; }

        protected override void Init()
        {
        }

        /// <summary>
        /// Rebuilds every collection from scratch, so a second call discards the earlier quest
        /// objects and their states. Saved progress is applied only if storage is already ready;
        /// otherwise quests keep the states set during parsing.
        /// </summary>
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

            // Runs after parsing and after any progress restore. It does nothing when no
            // ActionManager exists.
            ApplyFixes();
            eventPacksUnlockedNow = EventPacks.Values.ToArray();
        }

        /// <summary>
        /// Starts autostart quests first, then advances the day if the current day's quests are all
        /// complete.
        /// </summary>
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

        /// <summary>
        /// Returns false when the asset is missing or holds no chapter. In the second case the
        /// quest and group indexes stay empty and CurrentChaperId is left unchanged.
        /// </summary>
        public bool ReadXml()
        {
            TextAsset textAsset = AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, "quests");

            if (!textAsset)
            {
                Debug.Log("Problem loading XML");
                return false;
            }

            // Chapter numbers start at 1 and follow the order of chapter elements in the file.
            // NextChapter relies on them being consecutive.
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
                                // ReadSubtree confines the loop to the mainstory element, so
                                // ReadToFollowing cannot pick up chapter elements from elsewhere
                                // in the file.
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
                                                    // Dictionary.Add throws on a repeated chapter id,
                                                    // which aborts the whole load.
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
                                                // Null results are skipped, and a repeated pack id
                                                // throws in Add.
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
                // The first key in the enumeration of Chapters becomes the active chapter.
                CurrentChaperId = Chapters.First().Key;
                // The order matters: UpdateQuestsRelations needs AllQuests already filled, and
                // both collectors write into the dictionaries Initialize created.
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
            // Delegates to StorageController with false. Quest.Complete, StartTimer and SkipTimer
            // call this after changing state.
            StorageController.Instance.SaveAll(false);
        }

        /// <summary>
        /// Returns every pack, locked or not, as a new list.
        /// </summary>
        public List<EventPack> GetCurrentEventPacks()
        {
            var eventPacksList = new List<EventPack>();
            foreach( KeyValuePair<string, EventPack> entry in EventPacks )
                eventPacksList.Add(entry.Value);

            return eventPacksList;
        }

        /// <summary>
        /// Evaluates every pack's unlock conditions on each call.
        /// </summary>
        public List<EventPack> GetUnlokedEventPacks()
        {
            var eventPacksList = new List<EventPack>();
            foreach (KeyValuePair<string, EventPack> entry in EventPacks)
                if (entry.Value.IsEventPackUnlocked())
                    eventPacksList.Add(entry.Value);

            return eventPacksList;
        }

        /// <summary>
        /// Counts quest groups, not quests. A pack with two groups of three quests each adds 2.
        /// </summary>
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

        /// <summary>
        /// Counts the groups of unlocked packs whose quests are all complete. An empty group also
        /// counts, because GroupIsCompleted compares 0 with 0.
        /// </summary>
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


        /// <summary>
        /// Returns null when no chapter is active or the id is unknown, which is why Update and
        /// RunZeroQuests check the result.
        /// </summary>
        public Chapter GetCurrentChapter()
        {
            if (CurrentChaperId != null && Chapters.ContainsKey(CurrentChaperId))
                return Chapters[CurrentChaperId];
            return null;
        }

        /// <summary>
        /// Scans for the chapter numbered one above the current one. Example: from No 2 it switches
        /// to the chapter with No 3. From the last chapter nothing matches, so it returns false
        /// without changing any state.
        /// </summary>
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


                        // Autostart quests of the new chapter start before GameController reacts
                        // to the switch.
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

        /// <summary>
        /// Flattens quests from every day of every chapter and from every event pack into one
        /// index. Quest ids must be unique across all of them, or Add throws.
        /// </summary>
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

        /// <summary>
        /// Group ids must also be unique across all days and packs; two days sharing a group id
        /// would throw here.
        /// </summary>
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

        /// <summary>
        /// Exact, case-sensitive lookup by quest id, returning null when the id is unknown.
        /// </summary>
        public Quest GetQuestByName(string name)
        {

            if (AllQuests.ContainsKey(name))
                return AllQuests[name];

            return null;
        }

        //Returns fullname (Chapter_1_Day_1_Quest_1) by sorting text
        public string GetQuestFullNameByPart(string namePart)
        {
            // Case-insensitive substring match on quest ids, and the first hit in dictionary
            // enumeration wins. An ambiguous part such as Quest_1 can therefore also match an id
            // containing Quest_10.
            foreach (KeyValuePair<string, Quest> entry3 in AllQuests)
            {
                if (entry3.Value.Id.IndexOf(namePart, StringComparison.OrdinalIgnoreCase) >= 0)
                    return entry3.Value.Id;
            }

            return null;
        }

        /// <summary>
        /// Linear scan over the values instead of a key lookup. Returns the first group whose
        /// GroupId equals the argument exactly.
        /// </summary>
        public QuestGroup GetQuestGroupByGroupId(string groupId)
        {
            foreach (KeyValuePair<string, QuestGroup> entry3 in AllQuestGroups)
            {
                if (entry3.Value.GroupId == groupId)
                    return entry3.Value;
            }

            return null;
        }

        /// <summary>
        /// Autostart covers the active chapter and unlocked event packs only, so locked packs start
        /// nothing. Quest.Complete calls this after each completion, so autostart quests made
        /// available by one completion start in a chain.
        /// </summary>
        public void RunZeroQuests()
        {
            var currentChapter = GetCurrentChapter();

            if (currentChapter != null)
                currentChapter.RunZeroQuests();

            var unlockedEventPacks = GetUnlokedEventPacks();

            foreach (var eventPack in unlockedEventPacks)
                eventPack.RunZeroQuests();
        }

        /// <summary>
        /// Expects an active chapter to exist, and advances at most one day per call.
        /// </summary>
        public void CheckForNextDay()
        {
            var currentChapter = GetCurrentChapter();
            var currentDay = currentChapter.GetCurrentDay();

            if (currentDay.IsAllQuestsCompleted())
                currentChapter.NextDay();
        }


        /// <summary>
        /// Looks only at the current day of the current chapter, not at event packs. It returns the
        /// first available quest in the order the day provides them.
        /// </summary>
        public Quest GetAnyAvailableQuest()
        {
            var currentChapter = GetCurrentChapter();
            var currentDay = currentChapter.GetCurrentDay();
            var availableQuests = currentDay.GetAvailableQuests();

            if (availableQuests.Count > 0)
                return availableQuests.First();

            return null;
        }


        /// <summary>
        /// Unity's per-frame callback. The chapter is ticked whenever one is active, and pack
        /// ticking waits until Initialize has filled the array.
        /// </summary>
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
            // Counts are reset first so a rebuild does not add to old values.
            foreach (KeyValuePair<string, Quest> entry in AllQuests)
            {
                entry.Value.RequiredQuests = 0;
            }

            // Each id listed in another quest's start or finish list adds one. An id listed twice,
            // or by two quests, adds two, and ids not found in AllQuests are ignored.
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

            // Quests that no other quest links to become Available at once; the rest stay Locked
            // until MakeAvailable has run once per reference. Example: if A's finish list and B's
            // start list both name C, C counts 2. It drops to 1 when A finishes and C becomes
            // Available when B starts.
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

    /// <summary>
    /// Set of quests with its own unlock conditions, read from an eventpack element. Its quests
    /// live in EventPackQuests and are also grouped by group id in QuestGroups.
    /// </summary>
    public class EventPack
    {
        public string Id;

        public string Title;

        public Dictionary<string, Quest> EventPackQuests;
        public Dictionary<string, QuestGroup> QuestGroups;

        /// <summary>
        /// Every condition must hold for the pack to count as unlocked, so an empty list means the
        /// pack is always unlocked.
        /// </summary>
        public List<UnlockConditionBase> UnlockConditions = new List<UnlockConditionBase>();

        public EventPack()
        {
            EventPackQuests = new Dictionary<string, Quest>();
            QuestGroups = new Dictionary<string, QuestGroup>();
        }

        /// <summary>
        /// Reads the id from the eventpack element, then passes the unlockconditions and quests
        /// children to their own subtree readers; other elements are skipped. It never returns
        /// null.
        /// </summary>
        public static EventPack ReadXml(XmlReader reader)
        {
            EventPack result = new EventPack();
            reader.MoveToContent();
            result.Id = reader.GetAttribute("id");

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                    switch (reader.Name)
                    {
                        case "unlockconditions":
                            XmlReader unlockConditionsReader = reader.ReadSubtree();
                            result.ReadUnlockConditions(unlockConditionsReader);
                            break;
                        case "quests":
                            XmlReader questsReader = reader.ReadSubtree();
                            result.ReadQuests(questsReader);
                            break;
                    }
            }
            return result;
        }

        private void ReadUnlockConditions(XmlReader reader)
        {
            // The type attribute of each condition element selects the class. Unknown types are
            // logged and dropped, and a known condition is kept only if its own ReadXml returns
            // true.
            while (reader.ReadToFollowing("condition"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    String type = reader.GetAttribute("type");
                    UnlockConditionBase condition = null;

                    switch (type)
                    {
                        case "locationunlocked": condition = new UnlockConditionLocationUnlocked(); break;
                        case "questcompleted": condition = new UnlockConditionQuestCompleted(); break;
                        case "challengecompleted": condition = new UnlockChallengeCompleted(); break;
                        case "questunlocked": condition = new UnlockQuestCondition(); break;
                        case "buildingprogress" : condition = new UnlockBuildingProgressCondition(); break;
                        case "petexist" : condition = new UnlockPetCondition(); break;
                        case "match3level" : condition = new UnlockConditionMatch3LevelCompleted(); break;
                        default: Debug.LogFormat("Unknown condition type: {0}", type); break;
                    }
                    if (condition != null && condition.ReadXml(reader))
                        UnlockConditions.Add(condition);
                }
            }
            
        }


        private void ReadQuests(XmlReader reader)
        {
            while (reader.ReadToFollowing("quest"))
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The quest is created with this pack as its parent, so its ParentDay stays
                    // null.
                    Quest quest = Quest.ReadXml(reader.ReadSubtree(), this);
                    if (quest != null)
                        AddQuest(quest);
                }
            }
        }

        /// <summary>
        /// Building counts as available, so a running quest stays in this list until it completes.
        /// </summary>
        public List<Quest> GetAvailableQuests()
        {
            List<Quest> quests = new List<Quest>();
            foreach (var quest in EventPackQuests.Values)
                if (quest.Status == Quest.State.Available || quest.Status == Quest.State.Building)
                {
                    quests.Add(quest);
                }
            return quests;
        }

        /// <summary>
        /// Returns an empty list for a locked pack. Otherwise a group is listed when any of its
        /// quests is available or building.
        /// </summary>
        public List<QuestGroup> GetAvailableQuestGroups()
        {
            if (!IsEventPackUnlocked()) return new List<QuestGroup>(0);
            List<QuestGroup> groups = new List<QuestGroup>();
            foreach (var group in QuestGroups.Values)
            {
                if (group.GetAvalailableQuest() != null)
                {
                    groups.Add(group);
                }
            }
            return groups;
        }

        public List<Quest> GetCompletedQuests()
        {
            List<Quest> quests = new List<Quest>();
            foreach (var quest in EventPackQuests.Values)
                if (quest.Status == Quest.State.Complete)
                {
                    quests.Add(quest);
                }
            return quests;
        }

        /// <summary>
        /// A group counts as completed when none of its quests is available or building and at
        /// least one is complete. A group that still has locked quests can therefore appear here.
        /// </summary>
        public List<QuestGroup> GetCompletedQuestGroups()
        {
            List<QuestGroup> groups = new List<QuestGroup>();
            foreach (var group in QuestGroups.Values)
            {
                if (group.GetAvalailableQuest() == null && group.GetCompletedQuestsCount() > 0)
                {
                    groups.Add(group);
                }
            }
            return groups;
        }

        /// <summary>
        /// Starts every available quest flagged autostart. Start may complete the quest immediately
        /// when its duration is zero.
        /// </summary>
        public void RunZeroQuests()
        {
            foreach (var quest in EventPackQuests.Values)
            {
                if (quest.Status == Quest.State.Available)
                {
                    if (quest.Autostart)
                    {
                        quest.Start();
                    }
                }
            }
        }



        /// <summary>
        /// Only building quests are ticked, since Quest.Update acts only on running timers.
        /// </summary>
        public void Update()
        {
            foreach (var quest in EventPackQuests.Values)
            {
                if (quest.Status == Quest.State.Building)
                {
                    quest.Update();
                }
            }
        }


        public List<QuestGroup> GetQuestGroupsList()
        {
            return QuestGroups.Values.ToList();
        }

        public int GetCompletedQuestsCount()
        {
            return EventPackQuests.Count(x => x.Value.Status == Quest.State.Complete);
        }

        public int GetTotalQuestsCount()
        {
            return EventPackQuests.Count;
        }

        /// <summary>
        /// Re-evaluates all conditions on every call.
        /// </summary>
        public bool IsEventPackUnlocked()
        {
            return UnlockConditions.All(x => x.IsFullfilled());
        }

        /// <summary>
        /// The group id falls back to the quest id during parsing, so a quest without groupId gets
        /// a group of its own. Groups keep quests in file order, which decides what
        /// GetAvalailableQuest picks, and a repeated quest id throws in Add.
        /// </summary>
        private void AddQuest(Quest quest)
        {
            EventPackQuests.Add(quest.Id,quest);
            string groupId = quest.GroupId;
            if (!QuestGroups.ContainsKey(groupId))
                QuestGroups.Add(groupId, new QuestGroup(groupId));
            QuestGroups[groupId].AddQuest(quest);
        }

    }


    /// <summary>
    /// Static data of one quest read from XML, plus its runtime status and timer.
    /// </summary>
    public class Quest
    {
        /// <summary>
        /// Raised only by OnQuestCompleted; Complete does not raise it.
        /// </summary>
        public event Action<Quest> OnCompleted;

        public string Id, GroupId;
        /// <summary>
        /// Number of references from other quests' start and finish lists still to be released.
        /// UpdateQuestsRelations sets it and MakeAvailable lowers it.
        /// </summary>
        public int RequiredQuests;
        public string Title;
        public string IconId;
        /// <summary>
        /// Keeps the parsed duration. Duration itself is overwritten by RestartTimer, SkipTimer,
        /// Update and forced starts, and a Duration of zero means no timer is pending.
        /// </summary>
        public int DurationTotal;
        public int Duration;
        public int PriceStars;
        public int Frendies;
        public bool CanBuy;
        public State Status;
        public Day ParentDay;
        public EventPack ParentEventPack;
        /// <summary>
        /// Name of the building whose timed build this quest drives. Complete clears it.
        /// </summary>
        public string TimedBuilding;
        public string SpeedupCharacter;
        public bool TimerActive;
        public bool Autostart;
        public bool EventsQuest;

        public List<string> QuestsOnStart = new List<string>();
        public List<string> QuestsOnFinish = new List<string>();

        public string ActionsOnAvailable = string.Empty;
        public string ActionsOnStart = string.Empty;
        public string ActionsOnFinish = string.Empty;
        /// <summary>
        /// Timestamp at which the timer ends, in the units of GetCurrentTimestamp. It stays 0 until
        /// a timer is started or restarted.
        /// </summary>
        private int _endTime = 0;

        public enum State
        {
            Locked,
            Available,
            Building,
            Complete
            };

        public Quest(Day parent)
        {
            ParentDay = parent;
        }

        public Quest(EventPack ePack)
        {
            ParentEventPack = ePack;
        }
        
        public static int GetCurrentTimestamp()
        {
            return DateTimeUtils.GetCurrentTime();
        }

        public static Quest ReadXml(XmlReader reader, Day parent)
        {
            return RearQuestInfo(new Quest(parent), reader);
        }

        public static Quest ReadXml(XmlReader reader, EventPack pack)
        {
            return RearQuestInfo(new Quest(pack), reader);
        }

        /// <summary>
        /// Fills q from the attributes of the current element. Convert turns missing numeric
        /// attributes into 0 and missing boolean ones into false, but questsOnStart and
        /// questsOnFinish must be present because Split is called on them directly; an empty value
        /// gives a list holding one empty string.
        /// </summary>
        public static Quest RearQuestInfo(Quest q, XmlReader reader)
        {
            reader.MoveToContent();
            
            q.Id = reader.GetAttribute("id");
            // A quest without groupId forms its own group.
            q.GroupId = reader.GetAttribute("groupId") ?? q.Id;

            q.IconId = reader.GetAttribute("icon");

            q.QuestsOnStart = new List<string>(reader.GetAttribute("questsOnStart").Split(','));
            q.QuestsOnFinish = new List<string>(reader.GetAttribute("questsOnFinish").Split(','));

            q.Title = reader.GetAttribute("title");
            q.PriceStars = Convert.ToInt32(reader.GetAttribute("priceStars"));
            q.Frendies = Convert.ToInt32(reader.GetAttribute("frendies"));
            q.CanBuy = Convert.ToBoolean(reader.GetAttribute("canbuy"));
            q.Duration = Convert.ToInt32(reader.GetAttribute("duration"));
            q.DurationTotal = q.Duration;

            q.ActionsOnAvailable = reader.GetAttribute("onavailable");
            q.ActionsOnStart = reader.GetAttribute("onstart");
            q.ActionsOnFinish = reader.GetAttribute("onfinish");
            
            q.Autostart = Convert.ToBoolean(reader.GetAttribute("autostart"));
            q.EventsQuest = Convert.ToBoolean(reader.GetAttribute("eventsquest"));
            q.SpeedupCharacter = reader.GetAttribute("speedupcharacter");

            // Every parsed quest starts Locked, and UpdateQuestsRelations later promotes the
            // unreferenced ones.
            q.Status = State.Locked;

            return q;
        }

        /// <summary>
        /// Sets Building before any actions run, so anything the start actions trigger already sees
        /// that status. Each linked start quest then gets one reference released. With
        /// forceComplete or a zero duration the quest completes at once, and saveWhenComplete is
        /// passed on to Complete.
        /// </summary>
        public void Start(bool forceComplete = false, bool saveWhenComplete = true)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogWarningFormat("Quest started (id: {0}", Id);

            Status = State.Building;
            
            if (ActionManager.Instance != null && ActionsOnStart != string.Empty)
            {
                // The start actions are handed to the action manager as a string. Only a true
                // result starts the manager and sends analytics.
                bool noAction = ActionManager.Instance.ReadXMLListSc(ActionsOnStart, this);

                if (noAction)
                {
                    ActionManager.Instance.Start();

                    try
                    {
                        // Analytics records a single kind of start: by Frendies when Frendies is
                        // positive, else by money when CanBuy, else a plain start. Exceptions here
                        // are only logged, so they do not interrupt the rest of Start.
                        if (AnalyticsController.HasInstance)
                        {
                            if (CanPassQuestByFrendies())
                            {
                                AnalyticsController.Instance.TrackQuestByFrendiesStarted(Id, Frendies);
                            }
                            else if (CanBuy)
                            {
                                AnalyticsController.Instance.TrackQuestByMoneyStarted(Id, GetQuestMoneyPrice());
                            }
                            else
                            {
                                AnalyticsController.Instance.TrackQuestStarted(Id);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Quest::Start " + ex.Message);
                    }
                }
            }

            var qSystem = QuestSystem.Instance;

            //run linked quests
            foreach (var linkedQuest in QuestsOnStart)
            {
                if (qSystem.AllQuests.ContainsKey(linkedQuest))
                {
                    qSystem.AllQuests[linkedQuest].MakeAvailable();
                }
            }

            // Forcing sets Duration to 0, so the check below completes the quest.
            if (forceComplete)
            {
                Duration = 0;
            }

            if (Duration == 0)
            {
                Complete(saveWhenComplete);
            }

        }

        /// <summary>
        /// A zero duration completes the quest immediately. Otherwise TimerActive is set before the
        /// building lookup, and if TimedBuilding names no building the method returns without
        /// setting the end time or saving. Example: Duration 300 at timestamp 1000 gives an end
        /// time of 1300.
        /// </summary>
        public void StartTimer()
        {
            if (Duration == 0)
            {
                Complete();
                return;
            }

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogWarningFormat("Quest timer started (id: {0}", Id);

            TimerActive = true;
            Building b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);
            if (b == null)return;
            b.StartTimedBuild(this);

            _endTime = GetCurrentTimestamp() + Duration;

            QuestSystem.Instance.SaveProgress();
        }



        /// <summary>
        /// Resumes a timer from a stored end time, and changes nothing when TimedBuilding is empty
        /// or names no building. Duration becomes the time still left and is kept at least 1, so
        /// Update still treats the timer as running. Example: end 1000 and now 1005 gives -5,
        /// stored as 1, and the next Update sees that the end has passed.
        /// </summary>
        public void RestartTimer(int endTime)
        {
            if(String.IsNullOrEmpty(TimedBuilding))
            {
                return;
            }

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogWarningFormat("Quest timer restarted (id: {0}", Id);

            Building b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);
            if (b == null) return;

            _endTime = endTime;
            TimerActive = true;
            Duration = endTime - GetCurrentTimestamp();
            if (Duration <= 0)
            {
                Duration = 1;
            }

            b.StartTimedBuild(this);
        }

        /// <summary>
        /// Returns 0 once Duration is zero, even if _endTime still holds an earlier value.
        /// </summary>
        public int GetEndTime()
        {
            if (Duration == 0)
            {
                return 0;
            }

            return _endTime;
        }

        /// <summary>
        /// Clamped at 0 once the end time has passed.
        /// </summary>
        public int GetRemainingTime()
        {               
            int remainingTime = _endTime - GetCurrentTimestamp();
            if (remainingTime < 0)
            {
                return 0;
            }
            return remainingTime;
        }

        /// <summary>
        /// Price is PriceStars times the game's BuyQuestPrice; for example, 3 at 50 gives 150. The
        /// price is 0 when the quest cannot be bought.
        /// </summary>
        public int GetQuestMoneyPrice()
        {
            if (!CanBuy) return 0;
            
            GameSettings gs = ResourceManager.GetGameSettings();
            return PriceStars * gs.BuyQuestPrice;
        }

        /// <summary>
        /// Computed from the remaining time by GameSettings.GetSpeedUpPrice.
        /// </summary>
        public int GetSkipPrice()
        {
            int remainingTime = GetRemainingTime();
            return ResourceManager.GetGameSettings().GetSpeedUpPrice(remainingTime);
        }

        /// <summary>
        /// Remaining time and price are read before spending, so analytics can report how much of
        /// the timer had passed: DurationTotal 600 with 200 left reports 400. It returns false with
        /// no changes if the coins cannot be spent. If no building matches, it returns true right
        /// after zeroing Duration, without clearing TimerActive or saving.
        /// </summary>
        public bool SkipTimer()
        {
            int time = GetRemainingTime();
            int price = GetSkipPrice();

            if (GameController.Instance.TrySpendCoins(price, false))
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.LogWarningFormat("Quest timer skipped (id: {0}", Id);

                Duration = 0;
                Building b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);
                if (b == null) return true;
                b.BuildTimerTimeout(true);
                TimerActive = false;

                QuestSystem.Instance.SaveProgress();
                
                if (AnalyticsController.HasInstance)
                {
                    AnalyticsController.Instance.TrackBuildingSpeedUp(Id, DurationTotal, DurationTotal - time, price);
                }

                return true;
            }

            return false;
        }

        public string GetQuestIconName()
        {
            return IconId;
        }
        /// <summary>
        /// Acts only on a running timer whose end time is in the past. With no matching building
        /// the quest completes directly. Otherwise the building is told that the timer ran out and
        /// the timer is cleared, and Complete is not called in that branch.
        /// </summary>
        public void Update()
        {
            if (TimerActive && Duration != 0)
            {
                if (_endTime < GetCurrentTimestamp() && TimedBuilding != String.Empty )
                {
                    //complete timer, let building know
                    Building b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);
                    if (b == null)
                    {
                        Complete();
                    }
                    else
                    {
                        b.BuildTimerTimeout(false);
                        TimerActive = false;
                        Duration = 0;
                    }
                }

            }
        }

        /// <summary>
        /// TimedBuilding is cleared even on a repeated call, and the status check then stops later
        /// calls from doing anything else. Status becomes Complete before the finish actions run
        /// and before linked quests are released.
        /// </summary>
        public void Complete(bool saveWhenComplete = true)
        {
            TimedBuilding = String.Empty;
            if (Status == State.Complete)
            {
                return;
            }

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogWarningFormat("Quest completed (id: {0}", Id);

            Status = State.Complete;
            TimerActive = false;

            if (ActionManager.Instance != null && ActionsOnFinish != string.Empty)
            {
                bool noaction = ActionManager.Instance.ReadXMLListSc(ActionsOnFinish, this);
                if (noaction)
                {
                    ActionManager.Instance.AddQuestFinishFinalActions(this);
                    ActionManager.Instance.Start();
                }
            }

            var qSystem = QuestSystem.Instance;

            //run linked quests
            foreach (string linkedQuest in QuestsOnFinish)
            {
                // The NEXTDAY entry in the finish list advances the current chapter's day instead
                // of naming a quest.
                if (linkedQuest == "NEXTDAY")
                {
                    qSystem.GetCurrentChapter().NextDay();
                }

                if (qSystem.AllQuests.ContainsKey(linkedQuest))
                {
                    qSystem.AllQuests[linkedQuest].MakeAvailable();
                }
            }


            // Starts any autostart quests that this completion made available.
            qSystem.RunZeroQuests();

            if(saveWhenComplete)
            qSystem.SaveProgress();
        }

        /// <summary>
        /// Releases one reference. The quest becomes Available when no references remain and it is
        /// neither Building nor Complete. A quest that was already Available keeps that status
        /// without rerunning its actions or the notifier, and execute controls only the Quests
        /// notifier.
        /// </summary>
        public void MakeAvailable(bool execute = true)
        {
            RequiredQuests--;
            if (RequiredQuests <= 0 && Status != State.Building && Status != State.Complete)
            {
                var prevStatus = Status;
                Status = State.Available;
                if (ActionManager.Instance != null && !string.IsNullOrEmpty(ActionsOnAvailable) &&  prevStatus != Status)
                {
                    bool noaction = ActionManager.Instance.ReadXMLListSc(ActionsOnAvailable, this);
                    if (noaction)
                    {
                        ActionManager.Instance.Start();
                    }
                }

                if (execute && prevStatus != Status && GameController.Instance.UINotifications != null)
                {
                    GameController.Instance.UINotifications.SetViewedNotifier("Quests", false);
                }
            }
        }

        /// <summary>
        /// Raises OnCompleted, and has to be called separately from Complete.
        /// </summary>
        public void OnQuestCompleted()
        {
            if (OnCompleted != null)
                OnCompleted(this);

        }

        public bool CanPassQuestByFrendies()
        {
            return Frendies > 0;
        }
    }

    /// <summary>
    /// Ordered list of quests sharing one group id. Its queries return the first quest in insertion
    /// order that matches.
    /// </summary>
    public class QuestGroup
    {
        public List<Quest> _quests = new List<Quest>();

        public QuestGroup(string groupId)
        {
            GroupId = groupId;
        }

        public string GroupId { get; private set; }

        public bool IsSingleQuestGroup()
        {
            return _quests.Count == 1;
        }

        public void AddQuest(Quest quest)
        {
            _quests.Add(quest);
        }

        public Quest GetAvalailableQuest()
        {
            for (int i = 0; i < _quests.Count; i++)
            {
                if (_quests[i].Status == Quest.State.Available ||
                    _quests[i].Status == Quest.State.Building)
                {
                    return _quests[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Works like GetAvalailableQuest but skips quests without the EventsQuest flag.
        /// </summary>
        public Quest GetAvalailableEventsQuest()
        {
            for (int i = 0; i < _quests.Count; i++)
            {
                if (!_quests[i].EventsQuest)
                {
                    continue;
                }
                if (_quests[i].Status == Quest.State.Available ||
                    _quests[i].Status == Quest.State.Building)
                {
                    return _quests[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the number of quests in the group.
        /// </summary>
        public int GetGuestsCount()
        {
            return _quests.Count;
        }

        public int GetCompletedQuestsCount()
        {
            return _quests.Count(q=>q.Status == Quest.State.Complete);
        }

        /// <summary>
        /// True when every quest is complete. An empty group also counts as complete, since 0
        /// equals 0.
        /// </summary>
        public bool GroupIsCompleted()
        {
            return _quests.Count == _quests.Count(q=>q.Status == Quest.State.Complete);
        }
    }
}
