/*
 * Coordinates when first-time hints appear. At construction it builds the booster hint keys,
 * registers two schedulable hints from game settings, and loads the named condition entries into a
 * dictionary. A condition hint is checked against the saved game, then either opened at once or
 * queued on the garden scene's event queue at High priority. Its post action writes the save only
 * when the window is actually opened. Scheduled hints are kept as names in the save data:
 * TryScheduleNewFUE adds names, and TryShowScheduledFUE removes and shows at most one per call.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;

public class FUEController
{
	private List<SchedulableFUE> _schedulableFUEs = new List<SchedulableFUE>();

	/// <summary>
	/// Parallel to _boostersList: entry i is the unlock key for booster i, filled in the
	/// constructor.
	/// </summary>
	private string[] _boostersFUENames;

	private BoosterType[] _boostersList = new BoosterType[5]
	{
		BoosterType.TwoBombs,
		BoosterType.Lightning,
		BoosterType.DynamiteAndLightning,
		BoosterType.DepthBomb,
		BoosterType.MegaBomb
	};

	private Dictionary<string, FUEConditions> _fueConditions = new Dictionary<string, FUEConditions>();

	public FUEController()
	{
		_boostersFUENames = new string[_boostersList.Length];
		for (int i = 0; i < _boostersList.Length; i++)
		{
			_boostersFUENames[i] = GetUnlockBoosterFUEKey(_boostersList[i]);
		}
		InitSchedulableFUEs();
		LoadFUEConditions(new FUEConditionsLoader());
	}

	public void LoadFUEConditions(FUEConditionsLoader fcl)
	{
		foreach (FUEConditions item in fcl.LoadFUEConditions())
		{
			// Dictionary.Add throws on a repeated FUEName, so a second call, or a loader that
			// repeats a name, stops partway through.
			_fueConditions.Add(item.FUEName, item);
		}
	}

	public bool TryShowFUEConditionsByName(string fueName, bool immediately = false)
	{
		GeneralSettings generalSettings = ResourceManager.GetGeneralSettings();
		// The disable switch applies only outside Production. In Production every hint is
		// evaluated.
		if (generalSettings.environment != GeneralSettings.Environment.Production && generalSettings.disableGardenSceneFUE)
		{
			return false;
		}
		FUEConditions value;
		if (CheckFUEConditionsByName(fueName, out value))
		{
			ShowFUE(value, immediately);
			return true;
		}
		return false;
	}

	public bool CheckFUEConditionsByName(string fueName, out FUEConditions value)
	{
		// An unknown name returns false with value null. A known name whose condition fails also
		// returns false, but value is left set to that entry.
		if (_fueConditions.TryGetValue(fueName, out value) && value != null && value.Condition(StorageController.Instance.SavesData))
		{
			return true;
		}
		return false;
	}

	public void ShowFUE(FUEConditions fc, bool immediately)
	{
		if (fc == null)
		{
			return;
		}
		if (immediately)
		{
			// The post action runs before the window opens, so the saved flag is written first.
			fc.PostAction(StorageController.Instance.SavesData);
			UIGameFUEWindow window = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			window.OpenWindow();
			window.LoadFUE(fc.FUEName, fc.FUEParams);
		}
		else
		{
			// On the queued path the post action runs only when the event fires. Until then the
			// condition still holds and nothing is recorded.
			MonoSingleton<GameController>.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIGameFUEWindow>("GameFUE", delegate(UIGameFUEWindow x)
			{
				fc.PostAction(StorageController.Instance.SavesData);
				x.OpenWindow();
				x.LoadFUE(fc.FUEName, fc.FUEParams);
			}, GameEventsPriority.High, fc.FUEName));
		}
	}

	/// <summary>
	/// This overload shows a hint by name with no condition check and no post action, so it saves
	/// nothing.
	/// </summary>
	public void ShowFUE(string fueName, FUEParams parameters = null, bool immediately = false)
	{
		if (immediately)
		{
			UIGameFUEWindow window = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			window.OpenWindow();
			window.LoadFUE(fueName, parameters);
		}
		else
		{
			MonoSingleton<GameController>.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIGameFUEWindow>("GameFUE", delegate(UIGameFUEWindow x)
			{
				x.OpenWindow();
				x.LoadFUE(fueName, parameters);
			}, GameEventsPriority.High, fueName));
		}
	}

	public void ShowGardenSceneFUE()
	{
		// Scheduled hints are tried first, and they queue at Highest priority, above the High
		// priority used by the condition hints below.
		TryShowScheduledFUE();
		GameSettings gameSettings = ResourceManager.GetGameSettings();
		Assets.Scripts.Quests.Quest questByName = QuestSystem.Instance.GetQuestByName(gameSettings.frendiesShowCondition);
		// The frendies hint is tried only once the quest named by frendiesShowCondition is
		// complete. The icon update is sent only when that hint was actually shown.
		if (questByName != null && questByName.Status == Assets.Scripts.Quests.Quest.State.Complete && TryShowFUEConditionsByName("dc_frendies"))
		{
			UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs
			{
				eventType = UIEventType.UpdateFrendiesIcon
			});
		}
		TryShowFUEConditionsByName("roulette_spin");
		UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		if (window != null)
		{
			// Refreshes the game window's hint elements after the attempts above. This is skipped
			// when the window is not found.
			window.UpdateFUEElements();
		}
	}

	public void TryScheduleNewFUE()
	{
		foreach (SchedulableFUE item in _schedulableFUEs)
		{
			// Skips names already in the save, so repeated calls never add the same hint twice.
			// ScheduleFUE checks again as well.
			if (!IsFUEScheduled(item.Name) && item.ShouldScheduleFUE())
			{
				ScheduleFUE(item.Name);
			}
		}
	}

	public void TryShowScheduledFUE()
	{
		using (List<SchedulableFUE>.Enumerator enumerator = _schedulableFUEs.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				SchedulableFUE sfue = enumerator.Current;
				if (IsFUEScheduled(sfue.Name) && sfue.ShouldShowFUE())
				{
					// The name is cleared before showing, so it leaves the save even while its
					// queued event is still waiting.
					ClearScheduledFUE(sfue.Name);
					if (sfue.UseQueue)
					{
						MonoSingleton<GameController>.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UIGameFUEWindow>("GameFUE", delegate(UIGameFUEWindow x)
						{
							x.OpenWindow();
							x.LoadFUE(sfue.Name);
						}, GameEventsPriority.Highest, sfue.Name));
					}
					else
					{
						UIGameFUEWindow window = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
						window.OpenWindow();
						window.LoadFUE(sfue.Name);
					}
					// Stops after the first hint shown, so at most one scheduled hint appears per
					// call, in list order.
					break;
				}
			}
		}
	}

	public void ScheduleFUE(string fueName)
	{
		if (!StorageController.Instance.SavesData.ContainsScheduledFUE(fueName))
		{
			StorageController.Instance.SavesData.AddScheduledFUE(fueName);
		}
	}

	public void ClearScheduledFUE(string fueName)
	{
		StorageController.Instance.SavesData.RemoveScheduledFUE(fueName);
	}

	public bool IsBoosterFUEScheduled(out string fueName)
	{
		for (int i = 0; i < _boostersFUENames.Length; i++)
		{
			// Returns the first scheduled key in _boostersList order, TwoBombs first. When none is
			// scheduled, fueName is the empty string.
			if (IsFUEScheduled(_boostersFUENames[i]))
			{
				fueName = _boostersFUENames[i];
				return true;
			}
		}
		fueName = string.Empty;
		return false;
	}

	public bool IsFUEScheduled(string fueName)
	{
		return StorageController.Instance.SavesData.ContainsScheduledFUE(fueName);
	}

	public string GetUnlockBoosterFUEKey(BoosterType boosterType)
	{
		// Example: BoosterType.DepthBomb gives unlock_booster_depthbomb.
		return $"unlock_booster_{boosterType.ToString().ToLower()}";
	}

	public bool IsFUEWindowVisible()
	{
		UIBaseWindow window = UIMainController.Instance.GetWindow("GameFUE");
		if (window == null)
		{
			return false;
		}
		return window.IsWindowVisible();
	}

	public bool ShouldShowNeedKeysFUE()
	{
		if (IsFUEWindowVisible())
		{
			return false;
		}
		if (!IsTutorialLocation())
		{
			return false;
		}
		int minKeysAmountForCurrentDayQuests = GetMinKeysAmountForCurrentDayQuests();
		int stars = MonoSingleton<GameController>.Instance.GetStars();
		// This is the complement of ShouldShowCompleteQuestFUE once both guards pass. With a
		// minimum of 3, 2 stars makes this true, and 3 stars makes that one true.
		return stars < minKeysAmountForCurrentDayQuests;
	}

	public bool ShouldShowCompleteQuestFUE()
	{
		if (IsFUEWindowVisible())
		{
			return false;
		}
		if (!IsTutorialLocation())
		{
			return false;
		}
		int minKeysAmountForCurrentDayQuests = GetMinKeysAmountForCurrentDayQuests();
		int stars = MonoSingleton<GameController>.Instance.GetStars();
		return stars >= minKeysAmountForCurrentDayQuests;
	}

	private void InitSchedulableFUEs()
	{
		GameSettings gameSettings = ResourceManager.GetGameSettings();
		// Example: a fueRecustomizationMatch3Level of 5 schedules the hint when GetMatch3Level
		// returns 6. It shows once the named building reports that it is customizable.
		_schedulableFUEs.Add(new SchedulableFUE(gameSettings.fueRecustomizationName, () => MonoSingleton<GameController>.Instance.GetMatch3Level() == gameSettings.fueRecustomizationMatch3Level + 1, () => MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(gameSettings.fueRecustomizationBuildingName).IsCustomizable(), true));
		// Uses the same level rule with its own setting, and its show check is always true. It
		// therefore appears on the first TryShowScheduledFUE call in which the entry before it is
		// not shown.
		_schedulableFUEs.Add(new SchedulableFUE(gameSettings.fueHistoryPhotosName, () => MonoSingleton<GameController>.Instance.GetMatch3Level() == gameSettings.fueHistoryPhotosMatch3Level + 1, () => true, true));
	}

	private bool IsTutorialLocation()
	{
		QuestSystem instance = QuestSystem.Instance;
		Chapter currentChapter = instance.GetCurrentChapter();
		// The location counts as the tutorial only when the current chapter's Id equals training
		// exactly.
		return "training".Equals(currentChapter.Id);
	}

	private int GetMinKeysAmountForCurrentDayQuests()
	{
		QuestSystem instance = QuestSystem.Instance;
		Chapter currentChapter = instance.GetCurrentChapter();
		Day currentDay = currentChapter.GetCurrentDay();
		// Both star checks compare against this minimum over the current day's available quests.
		return currentDay.GetMinKeysAmountForAvailableQuests();
	}
}
