/*
 * A pre-level popup that shows the level number and its collection tasks. It lets the player
 * toggle or buy boosters before starting and may open a booster-unlock tutorial. Selections live
 * on GameController, and the booster elements only redraw from it through UpdateBoosters. Closing
 * the window clears those selections. StartLevel and StartLevelInMatch3Scene call the base close
 * directly, so the selections are kept for the level.
 */
using System.Collections.Generic;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIMatch3TaskWindow : UIBaseWindow
{
	public TMP_Text LevelNum;

	public RectTransform LevelTasksContainer;
	public GameObject LevelTaskTemplate;

	public List<UIBoosterElement> boosterElements;

	public override void OpenWindow()
	{
		int levelNum = MonoSingleton<GameController>.Instance.GetMatch3Level();

		string titleStr = string.Format(Language.Get("TasksForLevelWindow.TitleFmt", "Common"), levelNum);
		LevelNum.text = titleStr;

		var tasks = LevelLoadController.GetLevelTasks(levelNum);
		
		// Previous task rows are destroyed, then one row per task entry is built from
		// LevelTaskTemplate.
		foreach (Transform ch in LevelTasksContainer)
		{
			GameObject.Destroy(ch.gameObject);
		}

		if (tasks != null)
		{
			foreach (var kvp in tasks)
			{
				GameObject infoGO = Instantiate(LevelTaskTemplate, LevelTasksContainer, false) as GameObject;
				UICollectTaskInfo info = infoGO.GetComponent<UICollectTaskInfo>();
				info.SetIcon(kvp.Value.Key);
				// The task key is a format string. A count of 10 fills its placeholder as " 10 ",
				// and the raw count is passed separately.
				info.SetData(string.Format(kvp.Key, " " + kvp.Value.Value + " "), kvp.Value.Value);
			}
		}

		UpdateBoosters();

		CheckForFUE();

		base.OpenWindow();
	}

	public override void CloseWindow()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
		}

		if (UIMainController.Instance.HasWindow("GameUI"))
		{
			UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			if (gameWindow != null)
			{
				gameWindow.ShowHUD();
			}
		}
		base.CloseWindow();
	}

	public void StartLevel()
	{
		if (Match3Engine.SessionAssistant.main == null)
		{
			// Outside a match-3 session with no SceneLoader, the scene is loaded directly and the
			// method returns without closing the window.
			if (MonoSingleton<SceneLoader>.Instance == null)
            {
				UnityEngine.SceneManagement.SceneManager.LoadScene("Match3Scene");
				return;
            }
			else
            {
				MonoSingleton<SceneLoader>.Instance.TryStartMatch3();
            }
		}
		base.CloseWindow();
	}


	public void StartLevelInMatch3Scene()
	{
		base.CloseWindow();
	}

	public void BuyBoostA()
	{
		OnBoosterButtonClick(BoosterType.TwoBombs);
	}

	public void BuyBoostB()
	{
		OnBoosterButtonClick(BoosterType.Lightning);
	}

	public void BuyBoostC()
	{
		OnBoosterButtonClick(BoosterType.DynamiteAndLightning);
	}


	public void OnBoosterButtonClick(BoosterType type)
	{
		if ( !MonoSingleton<GameController>.HasInstance )
		{
			return;
		}

		if (MonoSingleton<GameController>.Instance.IsBoosterLocked(type))
		{
			return;
		}

		// With none owned, the buy popup opens at the configured price. Otherwise a click toggles
		// the selection.
		if (MonoSingleton<GameController>.Instance.GetBoosterCount(type) == 0)
		{
			UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster")
					.SetData(type, ResourceManager.GetGameSettings().GetBoosterPrice(type))
					.OpenPopup(par=>ProcessBuyPopupCallback(type, par));
		}
		else
		{
			if ( MonoSingleton<GameController>.Instance.IsBoosterSelected(type) )
			{
				MonoSingleton<GameController>.Instance.DeselectBooster(type);
			}
			else
			{
				MonoSingleton<GameController>.Instance.SelectBooster(type);
			}
			UpdateBoosters();
		}
	}

	void ProcessBuyPopupCallback(BoosterType booster, PopupCallbackParameters par)
	{
		if ( !MonoSingleton<GameController>.HasInstance )
		{
			return;
		}

		if (par.CallbackType == PopupCallbackType.Accepted)
		{
			switch(booster)
			{
			case BoosterType.TwoBombs:
			case BoosterType.DynamiteAndLightning:
			case BoosterType.Lightning:
				// Accepting buys a pack of 3. If that fails the bank popup opens; otherwise the
				// booster is selected at once. Other callback types only refresh the elements.
				if ( !MonoSingleton<GameController>.Instance.TryBuyBoosters(booster, 3, false) )
				{
					ShowBankPopup();
				}
				else
				{
					MonoSingleton<GameController>.Instance.SelectBooster(booster);
				}
				break;
			}
		}
		UpdateBoosters();
	}

	void ShowBankPopup()
	{
		UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup")
			.OpenPopup(x=>{});
	}

	void UpdateBoosters()
	{
		if ( MonoSingleton<GameController>.HasInstance )
		{
			foreach(var el in boosterElements)
			{
				el.UpdateElement();
			}
		}
	}


	/// <summary>
	/// Returns the first element with the given type, or null if none matches.
	/// </summary>
	UIBoosterElement GetBoosterElementByType(BoosterType type)
	{
		foreach(var el in boosterElements)
		{
			if (el.boosterType == type)
				return el;
		}
		return null;
	}

	private void CheckForFUE()
	{
		BoosterType boosterUnlocked;
        
		if ( ResourceManager.GetGameSettings().IsNewBoosterUnlocked(MonoSingleton<GameController>.Instance.GetMatch3Level(), out boosterUnlocked) )
		{
			var fueKey = MonoSingleton<GameController>.Instance.FUE.GetUnlockBoosterFUEKey(boosterUnlocked);
			// The scheduled entry is cleared before the window is shown, so each scheduled unlock
			// tutorial opens at most once.
			if ( MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled(fueKey) )
			{
				MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE(fueKey);
				UIGameFUEWindow window = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
				window.OpenWindow();
				window.LoadFUE(fueKey);
			}
		}
	}
}
