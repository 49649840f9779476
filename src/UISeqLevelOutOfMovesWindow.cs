/*
 * Shows the out-of-moves offer for a sequence level: each task's collected-versus-needed progress,
 * plus a paid deal of extra moves and boosters. SetData rebuilds the task rows, picks a deal from
 * the game settings by fail count, and fills in the booster icons and price, storing the deal in
 * _actualDeal. ButtonPlayAction then charges that price and applies the same deal to the running
 * session, or opens the bank popup when the coins fall short. ButtonCloseAction gives up the
 * level: outside infinity mode it leaves match-3, and in infinity mode it moves on to the next
 * sequence level.
 */
using Match3Engine;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISeqLevelOutOfMovesWindow : UIBaseWindow
{
    public Transform TaskItemsContainer;
    public Transform BoostersContainer;
    public TMP_Text CoinsCount;
    public TMP_Text MovesInBonusCount;
    public GameObject Plus;
    public Button PlayButton;
    public GameObject TaskItemTemplate;
    public GameObject LoseTPointsTemplate;
    public GameObject BoosterPrefab;
    public GameObject MovesPrefab;
    public int evenItemRotation;

    public Sprite BombIcon;
    public Sprite DynamiteIcon;
    public Sprite WarheadsIcon;
    public Sprite LightningIcon;
    public Sprite HammerIcon;

    /// <summary>
    /// Holds the deal chosen by the latest SetData; ButtonPlayAction charges and grants from it, so
    /// SetData must run first.
    /// </summary>
    private GameSettings.DealForFail _actualDeal;
    /// <summary>
    /// Booster counts keyed by type, rebuilt on each SetData so the display loop can handle all
    /// five boosters the same way.
    /// </summary>
    private Dictionary<BoosterType, int> _boostersData;

    public override void OpenWindow()
    {
        base.OpenWindow();

        HUDController.Instance.HideHUD();
        HUDController.Instance.ShowAlice(false);
        if (AudioManager.HasInstance)
        {
            AudioManager.Instance.PlayDefaultUISound(AudioClipType.GirlHmm);
        }
    }

    public override void CloseWindow()
    {
        // Removing the spawned task rows and resetting the price text stops a later opening from
        // showing stale rows or an old price.
        foreach (Transform tr in TaskItemsContainer)
            Destroy(tr.gameObject);

        CoinsCount.text = "0";
        base.CloseWindow();
    }

    public void SetData(int levelNum, CollectLevelLogic.CollectingProgressData[] progress, int failNumber)
    {
        foreach (Transform tr in TaskItemsContainer)
            Destroy(tr.gameObject);

        // This row is created before the task rows, so it heads the list; it shows the tournament
        // points the session currently holds.
        if (GameController.Instance.IsUserReadyForTournaments())
        {
            GameObject item = Instantiate(LoseTPointsTemplate, TaskItemsContainer, false);
            TMP_Text t = item.GetComponent<UICollectTaskInfo>().SpecialText;
            int startPoints = SessionAssistant.logic.TournamentPoints;

            t.text = startPoints.ToString();
        }

        foreach (CollectLevelLogic.CollectingProgressData collectingProgressData in progress)
        {
            // Progress entries with a negative id get no row.
            if (collectingProgressData.id >= 0)
            {
                GameObject item = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
                item.GetComponent<UICollectTaskInfo>().SetIcon(collectingProgressData.id);
                item.GetComponent<UICollectTaskInfo>().SetData(collectingProgressData.collected, collectingProgressData.need);
            }
        }

        GameSettings g = ResourceManager.GetGameSettings();

        // With no deals configured, the booster row, moves text and price keep whatever they
        // showed before, and _actualDeal is not replaced.
        if (g.failDeals == null)
            return;

        // Clamping makes later fails reuse the last deal: with three deals, failNumber 5 becomes
        // 2, and a negative number becomes 0.
        failNumber = Mathf.Clamp(failNumber, 0, g.failDeals.Length - 1);

        _actualDeal = g.failDeals[failNumber];

        _boostersData = new Dictionary<BoosterType, int>();
        _boostersData.Add(BoosterType.Bomb, _actualDeal.BombsCount);
        _boostersData.Add(BoosterType.Dynamite, _actualDeal.DynamiteCount);
        _boostersData.Add(BoosterType.Hammer, _actualDeal.HammerCount);
        _boostersData.Add(BoosterType.Warhead, _actualDeal.WarheadsCount);
        _boostersData.Add(BoosterType.Lightning, _actualDeal.LightningCount);

        foreach (Transform tr in BoostersContainer)
            Destroy(tr.gameObject);

        // Plus stays hidden unless the loop below shows at least one booster.
        Plus.SetActive(false);

        if (_actualDeal.moves > 0)
        {
            // When the deal grants no moves, the previous moves text is left as it was.
            MovesInBonusCount.text = "+" + _actualDeal.moves;
        }

        foreach (var pair in _boostersData.Where(b => b.Value > 0))
        {
            var item = Instantiate(BoosterPrefab, BoostersContainer, false);
            var bib = item.GetComponent<UIBoosterInFail>();
            // A count of one shows only the icon, while larger counts show their number; for
            // example, 3 bombs shows "3".
            bib.Label.text = (pair.Value <= 1) ? string.Empty : pair.Value.ToString();

            if (!Plus.activeSelf)
                Plus.SetActive(true);

            switch (pair.Key)
            {
                case BoosterType.Bomb:
                    bib.Image.sprite = BombIcon;
                    break;
                case BoosterType.Lightning:
                    bib.Image.sprite = LightningIcon;
                    break;
                case BoosterType.Warhead:
                    bib.Image.sprite = WarheadsIcon;
                    break;
                case BoosterType.Dynamite:
                    bib.Image.sprite = DynamiteIcon;
                    break;
                case BoosterType.Hammer:
                    bib.Image.sprite = HammerIcon;
                    break;
            }
        }


        if (_actualDeal.price > 0)
        {
            // A zero price leaves the text as it was, which CloseWindow resets to "0".
            CoinsCount.text = _actualDeal.price.ToString();
        }
    }

    public void ButtonPlayAction()
    {
        // Without a heart the tap does nothing.
        if (GameController.Instance.GetHearts() < 1)
        {
            return;
        }

        // The offer works only in daily-challenge and infinity modes; in any other mode the tap
        // returns before any coins are spent.
        if (LevelLoadController.SequenceMode != LevelSequenceMod.DailyChallangeMode
            && LevelLoadController.SequenceMode != LevelSequenceMod.InfinityMode)
        {
            return;
        }

        // When the price can't be paid, the bank popup opens in front of this window, and its
        // callback shows Alice again once the popup returns.
        if (!GameController.Instance.TrySpendCoins(_actualDeal.price, false))
        {
            var window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            window.OpenPopup((PopupCallbackParameters x) =>
            {
                HUDController.Instance.ShowAlice(false);

            });
            window.BringToTheForeground();
            window.SetSource("Match3", "SeqOutOfMoves");
            HUDController.Instance.HideAlice(false);
            return;
        }

        // The bundle copies the move count and all five booster counts from the displayed deal, so
        // the player receives what was shown.
        ExtraBundle exb = new ExtraBundle
        {
            MovesCount = _actualDeal.moves,
            BombsCount = _actualDeal.BombsCount,
            LightningCount = _actualDeal.LightningCount,
            DynamiteCount = _actualDeal.DynamiteCount,
            WarheadsCount = _actualDeal.WarheadsCount,
            HammerCount = _actualDeal.HammerCount,
        };

        // Goods go to the running session before the window closes and the refill is reported.
        SessionAssistant.logic.ApplyGoods(exb);
        HUDController.Instance.HideAlice(false);

        CloseWindow();
        SessionAssistant.logic.AnalyticsCollector.OnTurnsRefill(_actualDeal, false);
    }

    public void ButtonCloseAction()
    {
        // Outside infinity mode, giving up also lowers the challenge's unlock count and quits
        // match-3; in infinity mode the loss is recorded and the sequence carries on with its next
        // level.
        if (LevelLoadController.SequenceMode != LevelSequenceMod.InfinityMode)
        {
            GameController.Instance.DailyChallenges.GetCurrentPlayingChallenge().SubstractCurrentUnlockCount();
            SessionAssistant.logic.AnalyticsCollector.OnLevelFail();
            GameController.Instance.LoseMatch3Level("window seq lizard run away");
            GameController.Instance.ClearSelectedBoosters();
            GameController.Instance.QuitMatch3Level();
        }
        else
        {
            SessionAssistant.logic.AnalyticsCollector.OnLevelFail();
            GameController.Instance.LoseMatch3Level("window seq tournament lizard run away");
            GameController.Instance.ClearSelectedBoosters();
            LevelLoadController.LoadNextLevelFromSequence();
            HUDController.Instance.HideAlice(false);
        }
        CloseWindow();
    }
}
