/*
 * Confirmation window for leaving a match-3 level. SetData lists the goal progress, plus
 * tournament points when the user is eligible. ButtonPlayAction resumes the session, and
 * ButtonCloseAction, also bound to escape, fails the level. Leaving a sequence level quits at once
 * and takes back an unlock count from the challenge being played. Leaving a regular level ends the
 * session, then offers a retry if a heart remains, or else quits and may queue a no-lives special
 * offer for the garden.
 */
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIQuitMatch3Window : UIBaseWindow
{
    public TMP_Text ContentText;
    
    public GameObject TaskItemTemplate;
    public Transform TaskItemsContainer;
    public TMP_Text LabelDescription;

    public GameObject LoseTPointsItemTemplate;

    public override void OpenWindow()
    {
        base.OpenWindow();
        
        // The content text is shown only outside sequence mode.
        ContentText.gameObject.SetActive(LevelLoadController.SequenceMode == LevelSequenceMod.None);
        // The description appears only when a heart can be subtracted; otherwise it stays blank.
        LabelDescription.text = MonoSingleton<GameController>.Instance.CanSubstractHeart() ? Language.Get("LevelQuitWindow.Description", "Match3") : string.Empty;

        MonoSingleton<HUDController>.Instance.ShowInventory();
        MonoSingleton<HUDController>.Instance.HideHUD();
        MonoSingleton<HUDController>.Instance.ShowAlice();
    }

    public override void CloseWindow()
    {
        // Rows are removed on close as well as in SetData, so a later opening starts with an empty
        // list.
        foreach (Transform child in TaskItemsContainer)
        {
            Destroy(child.gameObject);
        }
        
        base.CloseWindow();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        ButtonCloseAction();
    }

    public void ButtonPlayAction()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            SessionAssistant.main.ContinueSession();
            CloseWindow();
        }
    }

    public void SetData(CollectLevelLogic.CollectingProgressData[] collectingData)
    {
        foreach (Transform child in TaskItemsContainer)
        {
            Destroy(child.gameObject);
        }
        
        if (MonoSingleton<GameController>.Instance.IsUserReadyForTournaments())
        {
            GameObject go = Instantiate(LoseTPointsItemTemplate, TaskItemsContainer, false);
            go.GetComponent<UICollectTaskInfo>().SpecialText.text = SessionAssistant.logic.TournamentPoints.ToString();

        }
        
        foreach (var collectTaskInfo in collectingData)
        {
            GameObject go = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
            go.GetComponent<UICollectTaskInfo>().SetIcon(collectTaskInfo.id);
            // Uses collectedNow for the shown progress.
            go.GetComponent<UICollectTaskInfo>().SetData(collectTaskInfo.collectedNow, collectTaskInfo.need);
        }
    }

    public void ButtonCloseAction()
    {
        // Sequence path: the window closes first, then the unlock count is reduced and the level
        // is lost and quit with no retry offer.
        if (LevelLoadController.IsSequenceModeSequence())
        {
            CloseWindow();
            // Both DailyChallenges and its current challenge may be null; the subtraction happens
            // only when both exist.
            if (MonoSingleton<GameController>.Instance.DailyChallenges != null
                && MonoSingleton<GameController>.Instance.DailyChallenges.GetCurrentPlayingChallenge() != null)
            {
                MonoSingleton<GameController>.Instance.DailyChallenges.GetCurrentPlayingChallenge()
                    .SubstractCurrentUnlockCount();
            }

            SessionAssistant.logic.AnalyticsCollector.OnLevelFail();
            MonoSingleton<GameController>.Instance.LoseMatch3Level("window quit match3 seq level");
            MonoSingleton<GameController>.Instance.QuitMatch3Level();
        }
        else
        {
            SessionAssistant.logic.AnalyticsCollector.OnLevelFail();
            SessionAssistant.main.EndSession();
            MonoSingleton<GameController>.Instance.LoseMatch3Level("window quit match3 level");

            CloseWindow();
            
            // Hearts are read after LoseMatch3Level has run.
            if (MonoSingleton<GameController>.Instance.GetHearts() >= 1)
            {
                var window = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
                window.SetData(MonoSingleton<GameController>.Instance.GetMatch3Level());
                window.OpenWindow();
            }
            else
            {
                // The offer is queued before quitting so it can run on the next garden load.
                CheckForNoLivesSpecialOffer();
                MonoSingleton<GameController>.Instance.QuitMatch3Level();
            }
        }
    }

    private void CheckForNoLivesSpecialOffer()
    {
        // The offer is queued only when hearts are zero and no booster exists at all.
        if (MonoSingleton<GameController>.Instance.GetHearts() > 0)
        {
            return;
        }

        if (MonoSingleton<GameController>.Instance.IsAnyBoosterExists())
        {
            return;
        }

        MonoSingleton<GameController>.Instance.AddActionOnGardenLoad(ShowNoLivesSpecialOffer);
    }

    private void ShowNoLivesSpecialOffer()
    {
        MonoSingleton<GameController>.Instance.SpecialOffers.ShowRandomSpecialOffer(SpecialOfferLocation.NoLives, new SourceParameters { sourceTypeId = "Match3", sourceId = "SpecialOffer" });
    }
}
