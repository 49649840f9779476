/*
 * Shows the out-of-moves offer during a match-3 level. SetData builds one row per collection goal,
 * plus a tournament points row when the user qualifies. It then picks a fail deal from
 * GameSettings by fail count and shows that deal's extra moves, booster icons and coin price.
 * ButtonPlayAction charges the price, or skips the charge in FUE mode, and applies the deal's
 * moves and boosters to the running session; if coins are short it opens the bank popup instead.
 * ButtonCloseAction, which the escape key also reaches, records the fail, ends the session and
 * opens the try-again window.
 */
using System.Collections.Generic;
using System.Linq;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIOutOfMovesWindow : UIBaseWindow
{
    public Transform TaskItemsContainer;
    public Transform BoostersContainer;
    public TMP_Text CoinsCount;
    public TMP_Text MovesInBonusCount;

    public GameObject Plus;
    public GameObject TaskItemTemplate;
    public GameObject LoseTPointsItemTemplate;
    public GameObject BoosterPrefab;
    public GameObject MovesPrefab;
    public int evenItemRotation;
    public Sprite BombIcon;
    public Sprite DynamiteIcon;
    public Sprite WarheadsIcon;
    public Sprite LightningIcon;
    public Sprite HammerIcon;
    public RectTransform PlayButtonTransform;
    
    public string FueTextKey;

    /// <summary>
    /// Fail deal picked by SetData; ButtonPlayAction reads its price, moves and booster counts from
    /// here.
    /// </summary>
    private GameSettings.DealForFail _actualDeal;
    /// <summary>
    /// Booster counts of the current deal keyed by type, rebuilt on each SetData call and used only
    /// to lay out the booster icons.
    /// </summary>
    private Dictionary<BoosterType, int> _boostersData;
    /// <summary>
    /// When true, the play button grants the deal without charging coins and the close button does
    /// nothing.
    /// </summary>
    private bool _fueMode;

    public override void OpenWindow()
    {
        base.OpenWindow();
        // Opening hides the regular HUD and shows Alice; the play path hides Alice again once the
        // deal is taken.
        MonoSingleton<HUDController>.Instance.HideHUD();
        MonoSingleton<HUDController>.Instance.ShowAlice();

        // The sound is skipped when no AudioManager exists, so the window still opens without one.
        if(MonoSingleton<AudioManager>.HasInstance)
        {
            MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.GirlHmm);
        }
        
    }

    public override void OnWindowStateChanged()
    {
        base.OnWindowStateChanged();
        // The FUE check runs on the change into the Open state rather than inside OpenWindow
        // itself.
        if (CurrentState == WindowState.Open)
        {
            MonoSingleton<GameController>.Instance.FUE.TryShowFUEConditionsByName("dc_out_of_moves", true);
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();        
    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Escape acts like the close button, so it is also ignored in FUE mode and otherwise fails
        // the level.
        ButtonCloseAction();
    }

    /// <summary>
    /// Returns this so setup calls can be chained, e.g. SetData(...).SetFUEMode(...).
    /// </summary>
    public UIOutOfMovesWindow SetData(CollectLevelLogic.CollectingProgressData[] progress, int failNumber)
    {
        // Rows from an earlier showing are destroyed first so repeated calls don't stack goal
        // rows.
        foreach (Transform child in TaskItemsContainer)
        {
            Destroy(child.gameObject);
        }
        
        // Cleared here and set again only for a deal with a positive price; SetFUEMode may
        // overwrite it afterwards.
        CoinsCount.text = string.Empty;
        
        if (MonoSingleton<GameController>.Instance.IsUserReadyForTournaments())
        {
            // Extra first row showing the session's TournamentPoints, added only for users ready
            // for tournaments.
            GameObject go = Instantiate(LoseTPointsItemTemplate, TaskItemsContainer, false);
            TMP_Text priceItem = go.GetComponent<UICollectTaskInfo>().SpecialText;
            int playerTPoints = SessionAssistant.logic.TournamentPoints;
            priceItem.text = playerTPoints.ToString();
        }

        foreach (var collectTaskInfo in progress)
        {
            // Entries with a negative id get no row.
            if (collectTaskInfo.id < 0)
            {
                continue;
            }

            GameObject go = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
            go.GetComponent<UICollectTaskInfo>().SetIcon(collectTaskInfo.id);
            go.GetComponent<UICollectTaskInfo>().SetData(collectTaskInfo.collected, collectTaskInfo.need);
        }

        GameSettings gameSettings = ResourceManager.GetGameSettings();
        if (gameSettings.failDeals != null)
        {
            // failNumber is clamped into the array's index range, so fails past the last
            // configured deal keep reusing it; e.g. with 3 deals a failNumber of 5 picks index 2
            // and -1 picks index 0.
            failNumber = Mathf.Clamp(failNumber, 0, gameSettings.failDeals.Length - 1);
            
            _actualDeal = gameSettings.failDeals[failNumber];
            
            // A fresh dictionary per call, since Add on the same keys would throw if the previous
            // one were kept.
            _boostersData = new Dictionary<BoosterType, int>();
            _boostersData.Add(BoosterType.Bomb, _actualDeal.BombsCount);
            _boostersData.Add(BoosterType.Dynamite, _actualDeal.DynamiteCount);
            _boostersData.Add(BoosterType.Hammer, _actualDeal.HammerCount);
            _boostersData.Add(BoosterType.Warhead, _actualDeal.WarheadsCount);
            _boostersData.Add(BoosterType.Lightning, _actualDeal.LightningCount);

            foreach (Transform child in BoostersContainer)
            {
                Destroy(child.gameObject);
            }

            // Plus starts hidden and is turned on only once at least one booster icon is created
            // below.
            Plus.SetActive(false);
            MovesInBonusCount.text = string.Empty;
            // Zero or negative moves leave the label empty.
            if (_actualDeal.moves > 0)
            {
                MovesInBonusCount.text = "+" + _actualDeal.moves;
            }

            // Only boosters with a positive count get an icon.
            foreach (var booster in _boostersData.Where(b => b.Value > 0))
            {
                GameObject go = Instantiate(BoosterPrefab, BoostersContainer, false);
                UIBoosterInFail boosterElem = go.GetComponent<UIBoosterInFail>();
                    
                // A count of 1 shows the icon alone with no number; e.g. 3 hammers show "3".
                boosterElem.Label.text = booster.Value <= 1 ? string.Empty : booster.Value.ToString();
                if(!Plus.activeSelf)
                    Plus.SetActive(true);
                switch (booster.Key)
                {
                    case BoosterType.Bomb:
                        boosterElem.Image.sprite = BombIcon;
                        break;
                    case BoosterType.Lightning:
                        boosterElem.Image.sprite = LightningIcon;
                        break;
                    case BoosterType.Warhead:
                        boosterElem.Image.sprite = WarheadsIcon;
                        break;
                    case BoosterType.Dynamite:
                        boosterElem.Image.sprite = DynamiteIcon;
                        break;
                    case BoosterType.Hammer:
                        boosterElem.Image.sprite = HammerIcon;
                        break;
                }
            }

            // A zero price leaves the coins label empty.
            if (_actualDeal.price > 0)
            {
                CoinsCount.text = _actualDeal.price.ToString();
            }
        }
        
        return this;
    }

    /// <summary>
    /// Call after SetData, because SetData clears CoinsCount and would wipe the FUE text set here.
    /// Passing false does not restore the price text.
    /// </summary>
    public void SetFUEMode(bool value)
    {
        _fueMode = value;
        if(_fueMode)
        {
            CoinsCount.text = Language.Get(FueTextKey, "Common");
        }
    } 

    public void ButtonPlayAction()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            ExtraBundle extra;

            // In FUE mode the || short-circuits, so TrySpendCoins is never called and no coins are
            // taken.
            if (_fueMode || MonoSingleton<GameController>.Instance.TrySpendCoins(_actualDeal.price, false))
            {
                extra = new ExtraBundle
                {
                    MovesCount = _actualDeal.moves,
                    BombsCount = _actualDeal.BombsCount,
                    LightningCount = _actualDeal.LightningCount,
                    DynamiteCount = _actualDeal.DynamiteCount,
                    WarheadsCount = _actualDeal.WarheadsCount,
                    HammerCount = _actualDeal.HammerCount
                };
                // The deal's moves and boosters reach the session in one bundle before the window
                // closes.
                SessionAssistant.logic.ApplyGoods(extra);
                MonoSingleton<HUDController>.Instance.HideAlice();
                CloseWindow();
                // Analytics get the deal and whether it was granted free in FUE mode.
                SessionAssistant.logic.AnalyticsCollector.OnTurnsRefill(_actualDeal, _fueMode);
            }
            else
            {
                // Not enough coins: the bank popup opens in front, and this window is not closed,
                // so play can be pressed again afterwards.
                var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                bankPopup.OpenPopup(x =>
                {
                    // Alice is hidden while the bank shows and shown again when the popup's
                    // callback fires.
                    MonoSingleton<HUDController>.Instance.ShowAlice();
                });
                bankPopup.BringToTheForeground();
                // The purchase source is tagged Match3 only when the current scene is Match3Scene.
                bankPopup.SetSource(MonoSingleton<SceneLoader>.Instance.CurrentSceneName == "Match3Scene"
                    ? "Match3"
                    : "Default", "OutOfMoves");
                MonoSingleton<HUDController>.Instance.HideAlice();
            }
        }
    }

    public void ButtonCloseAction()
    {
        // In FUE mode closing is ignored, leaving only the free deal.
        if (_fueMode) return;
        
        // Order matters: the fail is recorded, the session ended and the level lost before this
        // window closes and the try-again window opens for the same level.
        SessionAssistant.logic.AnalyticsCollector.OnLevelFail();
        SessionAssistant.main.EndSession();
        MonoSingleton<GameController>.Instance.LoseMatch3Level("window out of moves");
        CloseWindow();
        var window = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
        window.SetData(MonoSingleton<GameController>.Instance.GetMatch3Level());
        window.OpenWindow();
    }
}
