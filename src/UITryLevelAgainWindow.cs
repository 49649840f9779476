/*
 * Shows the failed-level screen with retry, boosters and a rewarded ad. SetData writes the title.
 * OpenWindow picks the heart or infinity-heart display, refreshes boosters, switches the HUD to
 * inventory only and plays the lose audio. Retry reloads the level while at least one heart
 * remains. Otherwise it closes and opens the more-lives popup, whose callback reopens this window
 * silently. Closing by button or Escape clears selected boosters and quits the level.
 */
using Match3Engine;
using TMPro;
using UnityEngine;

public class UITryLevelAgainWindow : UIBaseWindow
{
  public TMP_Text LevelNum;
  public GameObject infinityIcon;

  [SerializeField]
  private UIBuyBoostersPanel _buyBoostersPanel;
  [SerializeField]
  private GameObject _complexityStarElement;
  [SerializeField]
  private GameObject _heartImg;
  [SerializeField]
  private GameObject _infinityHeartImg;
  [SerializeField]
  private Gradient _gradient;
  [SerializeField]
  private TMP_Text _descriptionText;
  [SerializeField]
  private GameObject _watchAdElement;

  public override void OpenWindow()
  {
    base.OpenWindow();
    var hasHeart = MonoSingleton<GameController>.Instance.CanSubstractHeart();
    _heartImg.SetActive(hasHeart);
    // When no heart can be taken, the gradient and the infinity heart are shown and the
    // description stays empty.
    _gradient.enabled = !hasHeart;
    _infinityHeartImg.SetActive(!hasHeart);
    _descriptionText.text = hasHeart ? Language.Get("TryLevelAgainWindow.Description", "Match3") : string.Empty;
    _buyBoostersPanel.UpdateBoosters();
    MonoSingleton<HUDController>.Instance.ShowOnlyInventory();
    AudioAssistant.FadeMusic(4f, 0.5f, 4f);
    AudioAssistant.Shot("YouLose", 0f);
    if (MonoSingleton<AudioManager>.HasInstance)
    {
      MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.GirlSad);
    }
    var level = MonoSingleton<GameController>.Instance.GetMatch3Level();
    var complexity = LevelLoadController.GetLevelСomplexity(level);
    // The star appears only for complexity above 0.
    _complexityStarElement.SetActive(complexity > 0);

    UpdateWatchAdElement();
  }

  public override void CloseWindow()
  {
    // Undoes the ShowOnlyInventory call from opening.
    MonoSingleton<HUDController>.Instance.HideOnlyInventory();
    base.CloseWindow();
  }

  public override void TryCloseWindowByEscapeButton()
  {
    ButtonCloseAction();
  }

  public void SetData(int levelNum)
  {
    // Infinity mode shows the icon instead of a level number.
    switch (LevelLoadController.SequenceMode)
    {
      case LevelSequenceMod.InfinityMode:
        LevelNum.text = string.Empty;
        infinityIcon.SetActive(true);
        break;
      default:
        infinityIcon.SetActive(false);
        LevelNum.text = string.Format(Language.Get("PopupTitle.Level", "Match3"), levelNum);
        break;
    }
  }

  public void ButtonRetryAction()
  {
    // Retry checks GetHearts, which is a different check from the CanSubstractHeart used for the
    // display.
    if (MonoSingleton<GameController>.Instance.GetHearts() >= 1)
    {
      int level = MonoSingleton<GameController>.Instance.GetMatch3Level();
      // Infinity and FUE modes reload through LoadCurrLevel; other modes load by the level number.
      switch (LevelLoadController.SequenceMode)
      {
        case LevelSequenceMod.InfinityMode:
          LevelLoadController.LoadCurrLevel();
          break;
        case LevelSequenceMod.FUEMode:
          LevelLoadController.LoadCurrLevel();
          break;
        default:
          LevelLoadController.LoadLevel(level);
          break;
      }
      MonoSingleton<FieldCamera>.Instance.ShowField();
      MonoSingleton<HUDController>.Instance.HideAlice(true);
      MonoSingleton<HUDController>.Instance.HideAlice(false);
      MonoSingleton<HUDController>.Instance.HideInventory();
      MonoSingleton<HUDController>.Instance.ShowHUD();
      CloseWindow();
    }
    else
    {
      var moreLives = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
      moreLives.OpenPopup(x =>
      {
        // The silent reopen skips the audio, the heart display and the ad button refresh, and only
        // restores the boosters and the inventory HUD.
        OpenWindowSilent();
      });
      CloseWindow();
    }
  }

  public override void ReceiveUIEvents(UIEventsArgs args)
  {
    switch (args.eventType)
    {
      case UIEventType.AdsUpdated:
        {
          // The ad button is re-evaluated whenever ad availability changes.
          UpdateWatchAdElement();
          break;
        }
    }
  }

  void OpenWindowSilent()
  {
    base.OpenWindow();
    _buyBoostersPanel.UpdateBoosters();
    MonoSingleton<HUDController>.Instance.ShowOnlyInventory();
  }

  public void ButtonCloseAction()
  {
    MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
    MonoSingleton<GameController>.Instance.QuitMatch3Level();
    CloseWindow();
  }

  public void WatchAd()
  {
    AdUnit adUnit;
    // The ad is shown only when the LostOneLife location reports an available unit.
    if (MonoSingleton<GameController>.Instance.Ads.IsAdAvailable(AdLocation.LostOneLife, out adUnit))
    {
      MonoSingleton<GameController>.Instance.Ads.ShowAd(adUnit, AdLocation.LostOneLife);
    }
  }

  public void UpdateWatchAdElement()
  {
    if (_watchAdElement != null)
    {
      _watchAdElement.SetActive(ShouldDisplayWatchAd());
    }
  }

  private bool ShouldDisplayWatchAd()
  {
    // The button needs both the location to be enabled for display and an ad to be available.
    if (!MonoSingleton<GameController>.Instance.Ads.ShouldDisplay(AdLocation.LostOneLife))
    {
      return false;
    }
    return MonoSingleton<GameController>.Instance.Ads.IsAdAvailable(AdLocation.LostOneLife);
  }
}
