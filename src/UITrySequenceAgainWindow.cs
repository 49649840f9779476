/*
 * Popup shown after a failed level sequence: it shows the sequence number and length, plays lose
 * audio, and offers retry, quit or an ad. Retry restarts the sequence when a heart is left;
 * otherwise it hands over to the more-lives popup, which reopens this window without its opening
 * effects.
 */
using UnityEngine;
using Match3Engine;

public class UITrySequenceAgainWindow : UIBaseWindow
{
	public TMPro.TMP_Text TitleText;
	public TMPro.TMP_Text TaskText;

	[SerializeField]
	private UIBuyBoostersPanel _buyBoostersPanel;

	[SerializeField]
	private GameObject _watchAdElement;

	public UITrySequenceAgainWindow()
	{
	}

	public override void OpenWindow()
	{
		TitleText.text = string.Format(Language.Get("PopupTitle.LevelSeq", "Match3"), LevelLoadController.CurrSequenceNum, LevelLoadController.CurrSequenceLength);
		int currSequenceLength = LevelLoadController.CurrSequenceLength;
		// Task text uses the plural form chosen by sequence length, then inserts that length.
		TaskText.text = string.Format(LocalizationUtils.GetPluralized("Level_failed_skins", "Match3", currSequenceLength), currSequenceLength);
		base.OpenWindow();
		_buyBoostersPanel.UpdateBoosters();
		MonoSingleton<HUDController>.Instance.ShowOnlyInventory();
		AudioAssistant.FadeMusic(4f, 0.5f, 4f);
		AudioAssistant.Shot("YouLose", 0f);
		if (MonoSingleton<AudioManager>.HasInstance)
		{
			MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.GirlSad);
		}
		UpdateWatchAdElement();
	}

	public override void CloseWindow()
	{
		// Boosters are cleared only when a GameController instance exists.
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
		}
		MonoSingleton<HUDController>.Instance.HideOnlyInventory();
		base.CloseWindow();
	}

	public override void ReceiveUIEvents(UIEventsArgs args)
	{
		UIEventType eventType = args.eventType;
		if (eventType == UIEventType.AdsUpdated)
		{
			UpdateWatchAdElement();
		}
	}

	public override void TryCloseWindowByEscapeButton()
	{
		ButtonCloseAction();
	}

	public void ButtonRetryAction()
	{
		// With a heart left, the sequence restarts. With none, the more-lives popup opens, this
		// window closes, and the popup's callback reopens it.
		if (MonoSingleton<GameController>.Instance.GetHearts() >= 1)
		{
			MonoSingleton<HUDController>.Instance.HideAlice(true);
			MonoSingleton<HUDController>.Instance.HideAlice(false);
			MonoSingleton<HUDController>.Instance.HideInventory();
			LevelLoadController.RestartLevelSequence();
			CloseWindow();
		}
		else
		{
			UIMoreLivesPopUp window = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
			window.OpenPopup(delegate(PopupCallbackParameters c)
			{
				OpenWindowSilent();
			});
			CloseWindow();
		}
	}

	/// <summary>
	/// Reopens without OpenWindow's texts, sounds and ad refresh, only restoring the open state,
	/// the boosters and the inventory-only HUD.
	/// </summary>
	private void OpenWindowSilent()
	{
		base.gameObject.SetActive(true);
		SwitchState(UIBaseWindow.WindowState.Open);
		_buyBoostersPanel.UpdateBoosters();
		MonoSingleton<HUDController>.Instance.ShowOnlyInventory();
	}
	
	public void ButtonCloseAction()
	{
		// Escape leads here too, so quitting clears boosters and leaves the match-3 level before
		// closing.
		MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
		MonoSingleton<GameController>.Instance.QuitMatch3Level();
		CloseWindow();
	}

	public void WatchAd()
	{
		if (MonoSingleton<GameController>.Instance.Ads.IsAdAvailable(AdLocation.LostOneLife, out var adUnit))
		{
			MonoSingleton<GameController>.Instance.Ads.ShowAd(adUnit, AdLocation.LostOneLife);
		}
	}

	public void UpdateWatchAdElement()
	{
		if (this._watchAdElement != null)
		{
			this._watchAdElement.SetActive(ShouldDisplayWatchAd());
		}
	}

	private bool ShouldDisplayWatchAd()
	{
		// The ad element needs both the display rule and an available ad for LostOneLife.
		if (!MonoSingleton<GameController>.Instance.Ads.ShouldDisplay(AdLocation.LostOneLife))
		{
			return false;
		}
		return MonoSingleton<GameController>.Instance.Ads.IsAdAvailable(AdLocation.LostOneLife);
	}
}
