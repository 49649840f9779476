/*
 * Builds and keeps the quest list under elementsRoot, tracking each row in _list by quest group
 * id, or by a text key for the "no quests" note rows. AddAvalailableQuests reads the current day's
 * story quest groups and the current event packs' groups from the QuestSystem singleton. It adds a
 * note row when there are no story quests, then adds or reuses one row per group in order, and
 * finally moves the ads element to the end. Note rows stay until DestroySpecialItems runs. The
 * removal methods drop rows from _list and destroy them either at once or through the element's
 * own DestroyItem.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Quests;
using UnityEngine.UI;


public class UIQuestsContainer : MonoBehaviour
{
	public UIQuestElement elementTemplate;
	public UIQuestElement noquestsTemplate;

	public Dictionary<string, UIQuestElement> _list = new Dictionary<string, UIQuestElement>();

	List<QuestGroup> _availableQuests = new List<QuestGroup>();
	List<QuestGroup> _availableEventsQuests = new List<QuestGroup>();

	Dictionary<string, int> _eventsQuests = new Dictionary<string, int>();

	public RectTransform elementsRoot;

	UIPool<UIQuestElement> _elementsPool;

	int _previosQuestsCount = 0;

	[SerializeField]
	private UIAdsElement _adsElement;

	public void Init()
	{
	}

	public void AddAvalailableQuests(bool needAnimation)
	{
		_availableQuests = GetCurrentDay().GetAvailableQuestGroups();
		_availableEventsQuests = GetAvailableEventsQuestGroups();

		var avaibleQuestCount = GetAvailableQuestCount();

		// avaibleQuestCount sums groups across every chapter's current day, while _availableQuests
		// holds only the current chapter's day, so the two counts can differ.
		int totalQuestCount = avaibleQuestCount + _availableEventsQuests.Count;

		if (avaibleQuestCount == 0)
		{
			if (_availableEventsQuests.Count == 0)
			{
				InstantiateUIQuestElement("NoQuestsAvailable");
			}
			else
			{
				// The friends note wins if any event group's available quest can be passed by
				// friends; otherwise the side quests note is shown.
				var frendQuestGroup = _availableEventsQuests.FirstOrDefault(x => x.GetAvalailableEventsQuest().CanPassQuestByFrendies());

				if (frendQuestGroup != null)
					InstantiateUIQuestElement("FrendiesQuestsAvailable");
				else
					InstantiateUIQuestElement("SideQuestsAvailable");
			}
		}

		if (totalQuestCount > 0)
		{
			// Only the first story group gets a title: idx++ < 1 is true just for idx 0, so three
			// groups get true, false, false.
			var idx = 0;
			foreach (QuestGroup questg in _availableQuests)
			{
				AddQuestElement(questg, needAnimation, idx++ < 1);
			}

			// Counts groups per event pack so that only the first group of each pack gets a title.
			// For packs A, A, B the counter for A goes 0 then 1, and B is 0, giving true, false,
			// true.
			_eventsQuests.Clear();

			foreach (QuestGroup questg in _availableEventsQuests)
			{
				// Groups with no quests are skipped, because the pack id is read from the first
				// quest.
				if (questg._quests.Count > 0)
				{
					var packId = questg._quests[0].ParentEventPack.Id;

					if (!_eventsQuests.ContainsKey(packId))
					{
						_eventsQuests.Add(packId, 0);
					}
					else
					{
						_eventsQuests[packId]++;
					}

					AddQuestElement(questg, needAnimation, _eventsQuests[packId] <= 0);
				}
			}
		}

		// Rows are moved to the last sibling as they are added, so the ads element is pushed back
		// to the end afterwards, and shown with its label as the journal's ads allow.
		_adsElement.transform.SetAsLastSibling();
		_adsElement.UpdateElement();
	}

	void InstantiateUIQuestElement(string key)
	{
		// Creates each note row only once per key. Repeated calls with the same key do nothing,
		// and the title is the localized text for the key in the "Quests" category.
		if (!_list.ContainsKey(key))
		{
			if (ResourceManager.GetGeneralSettings().DebugMode)
				Debug.LogWarning("No quests available!");

			var noquestsElement = Instantiate(noquestsTemplate.gameObject);
			noquestsElement.transform.SetParent(elementsRoot, false);
			var uiQuestElem = noquestsElement.GetComponent<UIQuestElement>();

			uiQuestElem.questTitle.text = Language.Get(key, "Quests");
			_list.Add(key, uiQuestElem);
		}
	}

	void DestroyUIQuestElement(string key)
	{
		if (_list.ContainsKey(key))
		{
			Destroy(_list[key].gameObject);
			_list.Remove(key);
		}
	}

	public void DestroySpecialItems()
	{
		DestroyUIQuestElement("NoQuestsAvailable");
		DestroyUIQuestElement("FrendiesQuestsAvailable");
		DestroyUIQuestElement("SideQuestsAvailable");
	}

	public void AddBuildingQuests(bool needAnimation)
	{
		
	}

	public void UpdateAllTexts()
	{
		foreach (var questElement in _list)
		{
			questElement.Value.UpdateTexts();
		}
	}


	public void RemoveAllQuests()
	{
		// Only rows that have a quest group are collected, so note rows are kept. The list is
		// built first because removing entries from _list while enumerating it would throw.
		var toRemove = _list.Where(o => o.Value.GetQuestGroup() != null).Select(x => x.Value.GetQuestGroup()).ToList();
		foreach (var re in toRemove)
			RemoveQuestElement(re, false);
	}

	public void RemoveCompletedQuests()
	{
		var all = MonoSingleton<QuestSystem>.Instance.AllQuestGroups;

		foreach (var g in all)
		{
			// Any group whose available quest is null has its row removed with the animated
			// teardown.
			if (g.Value.GetAvalailableQuest() == null)
			{
				RemoveQuestElement(g.Value, true);
			}
		}
	}

	public int GetCompletedQuestsCount()
	{
		return GetCurrentDay().GetCompletedQuestGroups().Count();
	}

	public int GetAllCompletedQuestCount()
	{
		var questSystem = MonoSingleton<QuestSystem>.Instance;
		return questSystem.AllQuests.Where(x => x.Value.Status == Quest.State.Complete).Count();
	}

	public int GetAvailableQuestCount()
	{
		var questSystem = MonoSingleton<QuestSystem>.Instance;

		var chapters = questSystem.Chapters;

		int ret = 0;

		foreach (var c in chapters)
		{
			ret += c.Value.GetCurrentDay().GetAvailableQuestGroups().Count;
		}

		return ret;
	}

	public UIQuestElement GetFirstQuestElement()
	{
		// Returns null when no rows exist.
		return _list.Count > 0 ? _list.First().Value : null;
	}

	public void RemoveElement(UIQuestElement questElement)
	{
		var questGroup = questElement.GetQuestGroup();
		RemoveQuestElement(questGroup, false);
	}

	Day GetCurrentDay()
	{
		var questSystem = MonoSingleton<QuestSystem>.Instance;

		var chapter = questSystem.GetCurrentChapter();

		return chapter.GetCurrentDay();
	}

	List<QuestGroup> GetAvailableEventsQuestGroups()
	{
		var questSystem = MonoSingleton<QuestSystem>.Instance;

		var eventPacks = questSystem.GetCurrentEventPacks();

		var ret = new List<QuestGroup>();
		for (var i = 0; i < eventPacks.Count; i++)
		{
			var eventPackGroups = eventPacks[i].GetAvailableQuestGroups();
			foreach (var questG in eventPackGroups)
			{
				if (questG.GetAvalailableEventsQuest() != null)
				{
					ret.Add(questG);
				}
			}
		}

		return ret;
	}

	void AddQuestElement(QuestGroup questGroup, bool needAnimation = false, bool addTitle = false)
	{
		// An existing row is reused: it is moved to the end and refreshed. Repeated calls
		// therefore reorder the rows to match the new group order without recreating them.
		if (!_list.ContainsKey(questGroup.GroupId))
		{
			var element = Instantiate(elementTemplate, elementsRoot, false);

			element.SetQuestGroup(questGroup, addTitle);

			_list.Add(questGroup.GroupId, element);
			_list[questGroup.GroupId].transform.SetAsLastSibling();
			if (needAnimation)
			{
				element.PlaySpawnAnimation();
			}
		}
		else
		{
			_list[questGroup.GroupId].transform.SetAsLastSibling();
			_list[questGroup.GroupId].UpdateCurrentQuest(addTitle);
		}
	}

	void RemoveQuestElement(QuestGroup questGroup, bool needAnimation = false)
	{
		if (_list.ContainsKey(questGroup.GroupId))
		{
			var questElement = _list[questGroup.GroupId];
			// The entry is removed from _list before teardown, so a later add for the same group
			// creates a fresh row.
			_list.Remove(questGroup.GroupId);

			if (needAnimation)
			{
				questElement.DestroyItem();
			}
			else
			{
				Destroy(questElement.gameObject);
			}
		}
	}

	void RemoveQuestElement(Quest quest, bool needAnimation = false)
	{
		if (_list.ContainsKey(quest.GroupId))
		{
			var questElement = _list[quest.GroupId];
			_list.Remove(quest.GroupId);

			if (needAnimation)
			{
				questElement.DestroyItem();
			}
			else
			{
				Destroy(questElement.gameObject);
			}
		}
	}

	public IEnumerable<UIQuestElement> GetAllAvailableQuests()
	{
		return _list.Values;
	}
}
