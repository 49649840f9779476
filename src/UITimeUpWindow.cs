/*
 * Shows the offer made when a match-3 level runs out of time. SetData lists the player's
 * collection progress and picks a deal from the game settings by fail number. ButtonPlayAction
 * charges the deal's coin price and applies its time and boosters to the running level.
 * ButtonCloseAction, also reached through Escape, records the failure, ends the session and opens
 * the retry window. SetData has to run before the play button is used, because it is the only
 * place _actualDeal is assigned.
 */
using System.Collections.Generic;
using System.Linq;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITimeUpWindow : UIBaseWindow
{
	public Transform TaskItemsContainer;
	public Transform BoostersContainer;
	public TMP_Text CoinsCount;
	public TMP_Text MovesInBonusCount;
	public GameObject Plus;
	public GameObject TaskItemTemplate;
	public GameObject BoosterPrefab;
	public GameObject TimeupPrefab;

	public int evenItemRotation;

	public Sprite BombIcon;
	public Sprite DynamiteIcon;
	public Sprite WarheadsIcon;
	public Sprite LightningIcon;
	public Sprite HammerIcon;

	/// <summary>
	/// Chosen in SetData, and only when the settings hold a failDeals array; ButtonPlayAction reads
	/// the price, time and booster counts from it.
	/// </summary>
	private GameSettings.DealForFail _actualDeal;
	/// <summary>
	/// Rebuilt on every SetData call, so the Add calls below never meet a duplicate key from an
	/// earlier call.
	/// </summary>
	private Dictionary<BoosterType, int> _boostersData;

	public override void OpenWindow()
	{
		base.OpenWindow();
		MonoSingleton<HUDController>.Instance.HideHUD();
		MonoSingleton<HUDController>.Instance.ShowAlice(false);
		if (MonoSingleton<AudioManager>.HasInstance)
		{
			MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.GirlHmm);
		}
	}

	public override void CloseWindow()
	{
		// CoinsCount is reset to "0" here because SetData writes it only when the price is above
		// 0; without this, a free deal would show the previous deal's price.
		foreach (Transform transform in TaskItemsContainer)
		{
			Destroy(transform.gameObject);
		}
		CoinsCount.text = "0";
		base.CloseWindow();
	}

	public override void TryCloseWindowByEscapeButton()
	{
		ButtonCloseAction();
	}

	public UITimeUpWindow SetData(CollectLevelLogic.CollectingProgressData[] progress, int failNumber)
	{
		// Rows from an earlier call are removed first. Destroy is deferred to the end of the
		// frame, so the old children stay in the hierarchy until then.
		foreach (Transform transform in TaskItemsContainer)
		{
			Destroy(transform.gameObject);
		}

		foreach (var item in progress)
		{
			// Entries with a negative id get no row.
			if (item.id >= 0)
			{
				var go = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
				go.GetComponent<UICollectTaskInfo>().SetIcon(item.id);
				go.GetComponent<UICollectTaskInfo>().SetData(item.collected, item.need);
			}
		}

		var settings = ResourceManager.GetGameSettings();

		if (settings.failDeals != null)
		{
            // Maps the fail count onto the deals array: with 3 deals, failNumber 5 uses the last
            // deal (index 2) and -1 uses the first.
            failNumber = Mathf.Clamp(failNumber, 0, settings.failDeals.Length - 1);
			_actualDeal = settings.failDeals[failNumber];

			_boostersData = new Dictionary<BoosterType, int>();
			_boostersData.Add(BoosterType.Bomb, _actualDeal.BombsCount);
			_boostersData.Add(BoosterType.Dynamite, _actualDeal.DynamiteCount);
			_boostersData.Add(BoosterType.Hammer, _actualDeal.HammerCount);
			_boostersData.Add(BoosterType.Warhead, _actualDeal.WarheadsCount);
			_boostersData.Add(BoosterType.Lightning, _actualDeal.LightningCount);

			foreach (Transform transform in BoostersContainer)
			{
				Destroy(transform.gameObject);
			}

			// Plus starts hidden and is switched on only when a booster row is created, so it
			// appears only when the deal has at least one booster.
			Plus.SetActive(false);
			if (_actualDeal.time > 0)
			{
				// When time is 0 or less, MovesInBonusCount keeps whatever text it already had.
				MovesInBonusCount.text = "+" + string.Format(Language.Get("TimeUpWindow.Time", "Match3"), _actualDeal.time);
			}

			foreach (KeyValuePair<BoosterType, int> keyValuePair in _boostersData.Where((KeyValuePair<BoosterType, int> b) => b.Value > 0))
			{
				GameObject gameObject = Instantiate(BoosterPrefab, BoostersContainer, false);
				UIBoosterInFail component = gameObject.GetComponent<UIBoosterInFail>();
				// A count of 1 leaves the label empty, so only the icon shows; a count of 3 shows
				// "3".
				component.Label.text = ((keyValuePair.Value <= 1) ? string.Empty : keyValuePair.Value.ToString());
				if (!Plus.activeSelf)
				{
					Plus.SetActive(true);
				}
				switch (keyValuePair.Key)
				{
				case BoosterType.Bomb:
					component.Image.sprite = BombIcon;
					break;
				case BoosterType.Lightning:
					component.Image.sprite = LightningIcon;
					break;
				case BoosterType.Warhead:
					component.Image.sprite = WarheadsIcon;
					break;
				case BoosterType.Dynamite:
					component.Image.sprite = DynamiteIcon;
					break;
				case BoosterType.Hammer:
					component.Image.sprite = HammerIcon;
					break;
				}
			}

			if (_actualDeal.price > 0)
			{
				CoinsCount.text = _actualDeal.price.ToString();
			}
		}
		return this;
	}

	public void ButtonPlayAction()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			var trySpend = MonoSingleton<GameController>.Instance.TrySpendCoins(_actualDeal.price, false);
			if (trySpend)
			{
				// Copies the deal's time and every booster count into the running level's goods.
				ExtraBundle goods = new ExtraBundle
				{
					TimeAdd = _actualDeal.time,
					BombsCount = _actualDeal.BombsCount,
					LightningCount = _actualDeal.LightningCount,
					DynamiteCount = _actualDeal.DynamiteCount,
					WarheadsCount = _actualDeal.WarheadsCount,
					HammerCount = _actualDeal.HammerCount,
				};

				SessionAssistant.logic.ApplyGoods(goods);
				MonoSingleton<HUDController>.Instance.HideAlice(false);
				CloseWindow();
				SessionAssistant.logic.AnalyticsCollector.OnTurnsRefill(_actualDeal, false);
			}
			else
			{
				// Not enough coins: this window stays open behind the bank popup. HideAlice runs
				// while the bank is shown, and the popup's callback calls ShowAlice again.
				var bank = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
				bank.OpenPopup(x =>
				{
					MonoSingleton<HUDController>.Instance.ShowAlice(false);
				});
				bank.BringToTheForeground();

				MonoSingleton<HUDController>.Instance.HideAlice(false);
			}
		}
	}

	public void ButtonCloseAction()
	{
		// Order matters here: the failure is recorded and the session ended before the level is
		// lost, and this window closes before the retry window is filled with the current level
		// number and opened.
		SessionAssistant.logic.AnalyticsCollector.OnLevelFail();
		SessionAssistant.main.EndSession();
		MonoSingleton<GameController>.Instance.LoseMatch3Level("window time up");
		CloseWindow();
		var wind = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
		wind.SetData(MonoSingleton<GameController>.Instance.GetMatch3Level());
		wind.OpenWindow();
	}
}
