/*
 * Shows the popup between levels of a level sequence, and decides what happens once it closes.
 * OpenWindow fills in the title, the number of levels left and, while the challenge is still
 * running, a live countdown; it then refreshes the coin and star counters and swaps the main HUD
 * for the inventory view. SetData passes the finish results to the tournament panel, which appears
 * once the window reaches the Open state. When the state turns Closed, the next sequence level
 * loads, unless ButtonCloseAction has already ended the session and opened the try-again window.
 */
using Match3Engine;
using TMPro;
using UnityEngine;

public class UISeqLevelCompleteWindow : UIBaseWindow
{
    public TMP_Text LevelNum;
    public TMP_Text TaskText;
    public TMP_Text timerText;
    public GameObject timer;
    [SerializeField] private UIM3TournamentPanel _m3TournamentPanel;
    /// <summary>
    /// Cleared on every open and set only by ButtonCloseAction, so the Closed handler knows not to
    /// load another level.
    /// </summary>
    private bool _sessionEnded;

    public override void OpenWindow()
    {
        base.OpenWindow();
        _sessionEnded = false;

        if (LevelLoadController.SequenceMode != LevelSequenceMod.InfinityMode)
        {
            LevelNum.text = string.Format(Language.Get("PopupTitle.LevelSeq", "Match3"), LevelLoadController.CurrSequenceNum, LevelLoadController.CurrSequenceLength);

            // For example, at level 2 of a 5-level sequence, remainingLevels is 3; that picks the
            // plural form and fills in the number.
            var remainingLevels = LevelLoadController.CurrSequenceLength - LevelLoadController.CurrSequenceNum;
            TaskText.text = string.Format(LocalizationUtils.GetPluralized("Level_completed_skins", "Match3", remainingLevels), remainingLevels);

            var dch = GameController.Instance.DailyChallenges.GetCurrentPlayingChallenge();

            if (!dch.Expired)
            {
                // On every tick the callback recomputes the seconds left from the challenge end
                // time, so the countdown keeps no state of its own here.
                timerText.GetComponent<UIUpdater>().StartUpdater(() =>
                {
                    UpdateTimer(dch.EndTime - DateTimeUtils.GetCurrentTime());
                });
                timer.SetActive(true);
            }
            else
            {
                timer.SetActive(false);
            }
        }

        HUDController.Instance.coinsCountTextElement.text = GameController.Instance.GetCoins().ToString();
        HUDController.Instance.starsCounterTextElement.text = GameController.Instance.GetStars().ToString();

        HUDController.Instance.HideHUD();
        HUDController.Instance.ShowInventory();
        HUDController.Instance.ShowAlice(true);
        HUDController.Instance.DisableButtons();
    }

    public void SetData(LevelFinishData levelFinishData, int finishedLevel)
    {
        _m3TournamentPanel.SetData(levelFinishData, finishedLevel);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    private void UpdateTimer(int endTournamentTime)
    {
        this.timerText.text = TextUtils.SecondsToText(endTournamentTime);
    }

    public void ButtonContinueAction()
    {
        HUDController.Instance.HideAlice(true);
        HUDController.Instance.HideInventory();
        HUDController.Instance.EnableButtons();

        this.CloseWindow();
    }

    public override void OnWindowStateChanged()
    {
        base.OnWindowStateChanged();

        if (CurrentState == WindowState.Closed)
        {
            // Closing through ButtonContinueAction leaves the flag false, so that path moves the
            // player on to the next level.
            if (!_sessionEnded)
                LevelLoadController.LoadNextLevelFromSequence();
        }
        else if (CurrentState == WindowState.Open)
        {
            _m3TournamentPanel.ShowPanel();
        }
    }

    public void ButtonCloseAction()
    {
        GameController.Instance.DailyChallenges.GetCurrentPlayingChallenge().SubstractCurrentUnlockCount();
        SessionAssistant.main.EndSession();
        // This must be set before CloseWindow, because closing triggers OnWindowStateChanged,
        // which reads the flag to skip loading the next level.
        _sessionEnded = true;
        CloseWindow();

        UITrySequenceAgainWindow window = UIMainController.Instance.GetWindow<UITrySequenceAgainWindow>("TrySequenceAgain");
        window.OpenWindow();
    }

    public UIM3TournamentPanel GetM3TournamentPanel()
    {
        return _m3TournamentPanel;
    }


    void LoadGarden(PopupCallbackParameters obj)
    {
        GameController.Instance.QuitMatch3Level();
    }
}
