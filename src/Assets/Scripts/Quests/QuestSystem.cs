using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Scripts.Cutscene;
using com.calveno.zombie3.domain;
using ProtoBuf.Meta;
using SocialPoint.Base;
using SocialPoint.Locale;
using Assets.Scripts;
using Assets.Scripts.Characters;
using Assets.Scripts.Content;
using Assets.Scripts.EventPacks;
using UnityEngine;
using Assets.Ui;
using Assets.Scripts.Quests;

namespace Assets.Scripts.Quests
{   
    public class EventPack
    {
        public string Id;

        public string Title;

        public Dictionary<string, Quest> EventPackQuests;
        public Dictionary<string, QuestGroup> QuestGroups;

        public List<UnlockConditionBase> UnlockConditions = new List<UnlockConditionBase>();

        public EventPack()
        {
            EventPackQuests = new Dictionary<string, Quest>();
            QuestGroups = new Dictionary<string, QuestGroup>();
        }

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
                    Quest quest = Quest.ReadXml(reader.ReadSubtree(), this);
                    if (quest != null)
                        AddQuest(quest);
                }
            }
        }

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

        public List<QuestGroup> GetCompletedQuestGroups()
        {
            List<QuestGroup> groups = new List<QuestGroup>();
            foreach (var group in QuestGroups.Values)
            {
                if (group.GetAvalailableQuest() == null)
                {
                    groups.Add(group);
                }
            }
            return groups;
        }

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

        public bool IsEventPackUnlocked()
        {
            return UnlockConditions.All(x => x.IsFullfilled());
        }

        private void AddQuest(Quest quest)
        {
            EventPackQuests.Add(quest.Id,quest);
            string groupId = quest.GroupId;
            if (!QuestGroups.ContainsKey(groupId))
                QuestGroups.Add(groupId, new QuestGroup(groupId));
            QuestGroups[groupId].AddQuest(quest);
        }

    }


    public class Quest
    {
        public event Action<Quest> OnCompleted;

        public string Id, GroupId;
        public int RequiredQuests;
        public string Title;
        public string IconId;
        public int DurationTotal;
        public int Duration;
        public int PriceStars;
        public int Frendies;
        public bool CanBuy;
        public State Status;
        public Day ParentDay;
        public EventPack ParentEventPack;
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

        public static Quest RearQuestInfo(Quest q, XmlReader reader)
        {
            reader.MoveToContent();
            
            q.Id = reader.GetAttribute("id");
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

            q.Status = State.Locked;

            return q;
        }

        public void Start(bool forceComplete = false, bool saveWhenComplete = true)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogWarningFormat("Quest started (id: {0}", Id);

            Status = State.Building;
            
            if (ActionManager.Instance != null && ActionsOnStart != string.Empty)
            {
                bool noAction = ActionManager.Instance.ReadXMLListSc(ActionsOnStart, this);

                if (noAction)
                {
                    ActionManager.Instance.Start();

                    try
                    {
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

            if (forceComplete)
            {
                Duration = 0;
            }

            if (Duration == 0)
            {
                Complete(saveWhenComplete);
            }

        }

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

        public int GetEndTime()
        {
            if (Duration == 0)
            {
                return 0;
            }

            return _endTime;
        }

        public int GetRemainingTime()
        {               
            int remainingTime = _endTime - GetCurrentTimestamp();
            if (remainingTime < 0)
            {
                return 0;
            }
            return remainingTime;
        }

        public int GetQuestMoneyPrice()
        {
            if (!CanBuy) return 0;
            
            GameSettings gs = ResourceManager.GetGameSettings();
            return PriceStars * gs.BuyQuestPrice;
        }

        public int GetSkipPrice()
        {
            int remainingTime = GetRemainingTime();
            return ResourceManager.GetGameSettings().GetSpeedUpPrice(remainingTime);
        }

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
                if (linkedQuest == "NEXTDAY")
                {
                    qSystem.GetCurrentChapter().NextDay();
                }

                if (qSystem.AllQuests.ContainsKey(linkedQuest))
                {
                    qSystem.AllQuests[linkedQuest].MakeAvailable();
                }
            }


            qSystem.RunZeroQuests();

            if(saveWhenComplete)
            qSystem.SaveProgress();
        }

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


        public int GetGuestsCount()
        {
            return _quests.Count;
        }

        public int GetCompletedQuestsCount()
        {
            return _quests.Count(q=>q.Status == Quest.State.Complete);
        }

        public bool GroupIsCompleted()
        {
            return _quests.Count == _quests.Count(q=>q.Status == Quest.State.Complete);
        }
    }
}
