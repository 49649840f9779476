/*
 * Offers to buy back lizards during a collect level. The window lists each collect goal's progress
 * and the coin price. Play spends that price and returns five lizards, or opens the bank if coins
 * are short. Close, also the escape action, fails the level, then offers a retry while hearts
 * remain.
 */
using Match3Engine;
using System;
using UnityEngine;

public class UILizardRunAwayWindow : UIBaseWindow
{
	public Transform TaskItemsContainer;
	public Transform BoostersContainer;
	public TMPro.TMP_Text CoinsCount;

	public GameObject TaskItemTemplate;

	static Action<PopupCallbackParameters> bow;

	public override void OpenWindow()
	{
		base.OpenWindow();
	}

	public override void CloseWindow()
	{
		// Clears the task items and resets the price text so the next SetData starts empty.
		foreach (Transform item in TaskItemsContainer)
		{
			Destroy(item.gameObject);
		}

		CoinsCount.text = "0";
		
		base.CloseWindow();
	}

	public override void TryCloseWindowByEscapeButton()
	{
		ButtonCloseAction();
	}

	public UILizardRunAwayWindow SetData(CollectLevelLogic.CollectingProgressData[] progress)
	{
		foreach (Transform item in TaskItemsContainer)
		{
			Destroy(item.gameObject);
		}

		foreach (CollectLevelLogic.CollectingProgressData chipProgress in progress)
		{
			// Skips entries with a negative id. The method returns this so callers can chain an
			// open call.
			if (chipProgress.id >= 0)
			{
				var go = GameObject.Instantiate(TaskItemTemplate, TaskItemsContainer, false);
				go.GetComponent<UICollectTaskInfo>().SetIcon(chipProgress.id);
				go.GetComponent<UICollectTaskInfo>().SetData(chipProgress.collected, chipProgress.need);
			}
		}

		CoinsCount.text = ResourceManager.GetGameSettings().lostLizardDealPrice.ToString();

		return this;
	}

	public void ButtonPlayAction()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			// TrySpendCoins decides the outcome. On success, five lizards are returned, the window
			// closes and the purchase is logged with its price.
			if (MonoSingleton<GameController>.Instance.TrySpendCoins(ResourceManager.GetGameSettings().lostLizardDealPrice))
			{
				SessionAssistant.logic.ApplyGoods(new ReturnLizards() { Count = 5 });
				CloseWindow();
                SessionAssistant.logic.AnalyticsCollector.OnReturnLizard(ResourceManager.GetGameSettings().lostLizardDealPrice);
            }
			else
			{
				var bank = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
				bank.OpenPopup(x => { });
				bank.BringToTheForeground();
			}
		}
	}

	public void ButtonCloseAction()
	{
        SessionAssistant.logic.AnalyticsCollector.OnLevelFail();

		SessionAssistant.main.EndSession();
		MonoSingleton<GameController>.Instance.LoseMatch3Level("window lizard run away");

        CloseWindow();

		// With at least one heart left, a retry of the same level is offered; otherwise the player
		// leaves the level.
		if (MonoSingleton<GameController>.Instance.GetHearts() >= 1)
		{
			var win = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
			win.SetData(MonoSingleton<GameController>.Instance.GetMatch3Level());
			win.OpenWindow();
		}
		else
		{
			MonoSingleton<GameController>.Instance.QuitMatch3Level();
		}
	}
}
