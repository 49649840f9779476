/*
 * Shows the active tournament's leaderboard after a level ends, or an error with a retry button
 * when the player's score is still pending. OpenWindow either requests the leaderboard or switches
 * to retry mode, and PostResult sends the pending score. OnPostResult then re-requests the
 * leaderboard on success. RecieveCallbackAndUpdateLeaderboard builds one row per entry, adds dot
 * rows at rank gaps, and animates the target prefab flying to the player's own row. Continue loads
 * the next level only when the score was posted and the tournament is not expired; otherwise it
 * quits the level. The _canPostAgain flag lets only one post run at a time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using Spine.Unity;
using UnityEngine;

public class UITournamentFinishLevelWindow : UIBaseWindow
{
    /// <summary>
    /// Null until the first leaderboard arrives, which is why CloseWindow checks for null before
    /// destroying rows.
    /// </summary>
    private List<UITournamentElement> _uiShowedItems;

    public UITournamentElement elementTemplate;
    public RectTransform elementsRoot;
    public TMPro.TextMeshProUGUI titleText;
    public TMPro.TextMeshProUGUI overviewText;
    public TMPro.TextMeshProUGUI errorText;
    public GameObject continueB;
    public GameObject refreshResultB;
    public GameObject loadingCircle;
    public SkeletonGraphic babushka;
    [SpineAnimation]
    public string openAnimation;
    [SpineAnimation]
    public string closeAnimation;
    public RectTransform startSpamPoint;

    /// <summary>
    /// Assigned only when the tournament has settings; ThrowPieToTarget does nothing while it is
    /// null.
    /// </summary>
    private GameObject _targetPrefab;
    /// <summary>
    /// Cleared when a post starts and set again only by a failed post or a failed leaderboard
    /// fetch.
    /// </summary>
    private bool _canPostAgain;

    public override void OpenWindow()
    {
        base.OpenWindow();
        HUDController.HideHUD();

        // With no active tournament the window opens without touching any of its widgets.
        var activeTournament = GameController.Instance.Tournaments.GetActiveTournament();
        if (activeTournament != null)
        {
            if (activeTournament.Settings != null)
            {
                _targetPrefab = AssetBundlesLoader.Instance.GetBundleAssetByName<GameObject>("uibundle", activeTournament.Settings.tourTargetPrefName, true);

                titleText.text = Language.Get(activeTournament.Settings.titleTextKey, "Tournaments");

                overviewText.text = Language.Get(activeTournament.Settings.overviewTextRankKey, "Tournaments");
            }

            // A pending score has not reached the server yet, so the leaderboard is skipped and
            // only the retry button is offered.
            if (!activeTournament.IsPendingScore)
            {
                errorText.gameObject.SetActive(false);
                loadingCircle.SetActive(true);
                GameController.Instance.Tournaments.GetLeaderboard(activeTournament.Id, RecieveCallbackAndUpdateLeaderboard);
                continueB.SetActive(true);
                refreshResultB.SetActive(false);
            } 
            else
            {
                errorText.gameObject.SetActive(true);
                _canPostAgain = true;
                continueB.SetActive(false);
                refreshResultB.SetActive(true);
            }
        }

    }

    private void RecieveCallbackAndUpdateLeaderboard(LeaderboardDTO leaderboard)
    {
        if (leaderboard != null)
        {
            loadingCircle.SetActive(false);

            _uiShowedItems = new List<UITournamentElement>();

            var items = leaderboard.list;
            
            for (int i = 0; i < items.Length; i++)
            {
                // With ranks 1, 2 and 5, the difference 5 - 2 = 3 is greater than 1, so a dot row
                // goes between rank 2 and rank 5.
                if (i > 0 && items[i].rank - items[i - 1].rank > 1)
                {
                    //Если есть пропуск в рангах лидерборда, уставнавливаем 3 точки
                    var itemGreatLead = GetItemInstance();
                    itemGreatLead.ActivateThreePointsBG(true);
                    _uiShowedItems.Add(itemGreatLead);
                }

                var newItem = GetItemInstance();
                newItem.SetUIItemData(leaderboard.list[i], _targetPrefab);
                _uiShowedItems.Add(newItem);
                // The player's row starts the flying animation toward its goal image, and the rest
                // of the list keeps building meanwhile.
                if (leaderboard.list[i].mine)
                    StartCoroutine(ThrowPieToTarget(newItem.rootForTournamentGoalImg));
            }


            // Dots are appended when the last shown rank is below the total, e.g. last rank 12 of
            // 50. An empty list adds no dots.
            if (items.Length > 0 && items[items.Length - 1].rank < leaderboard.total)
            {
                //Если последний в полученом массиве КАКБЫ не игрок с наибольшим рангом -> добавляем 3 точки вконце
                var itemEnd = GetItemInstance();
                itemEnd.ActivateThreePointsBG(true);
                _uiShowedItems.Add(itemEnd);
            }
        }
        else
        {
            // A null leaderboard is treated as a failure and switches the window to retry mode,
            // the same as a pending score.
            errorText.gameObject.SetActive(true);
            loadingCircle.SetActive(false);
            _canPostAgain = true;
            continueB.SetActive(false);
            refreshResultB.SetActive(true);
        }
    }

    /// <summary>
    /// Plays the open animation and waits one second. It then spawns the prefab at startSpamPoint
    /// at its native size and tweens its position to the target and its size back to the prefab
    /// size over 0.7 s, destroying it when the size tween ends.
    /// </summary>
    private IEnumerator ThrowPieToTarget(Transform target)
    {
        if (_targetPrefab != null)
        {
            babushka.AnimationState.SetAnimation(0, openAnimation, false);
            yield return new WaitForSeconds(1f);
            var pie = Instantiate(_targetPrefab, transform, false);
            var pieRectTr = pie.GetComponent<RectTransform>();
            // The prefab's own size is saved before SetNativeSize changes it, so the tween can
            // shrink it back.
            var prefSize = pieRectTr.sizeDelta;
            pieRectTr.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
            pieRectTr.position = startSpamPoint.position;
            pieRectTr.DOMove(target.position, 0.7f);
            pieRectTr.DOSizeDelta(prefSize, 0.7f).OnComplete(() => Destroy(pie));
            babushka.AnimationState.SetAnimation(0, closeAnimation, true);            
        }
    }

    private UITournamentElement GetItemInstance()
    {
        UITournamentElement uielement = Instantiate(elementTemplate.gameObject).GetComponent<UITournamentElement>();
        // Passing false keeps the template's local layout values under elementsRoot instead of
        // preserving world position.
        uielement.transform.SetParent(elementsRoot, false);
        uielement.transform.localRotation = Quaternion.identity;
        return uielement;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        if (_uiShowedItems == null)
            return;
        foreach (var element in _uiShowedItems)
        {
            Destroy(element.gameObject);
        }
        _uiShowedItems.Clear();
    }



    public void Continue()
    {
        var oldTournament = GameController.Instance.Tournaments.GetActiveTournament();
        // Expiry is checked first, so an expired tournament quits the level whether or not its
        // score is pending.
        if (oldTournament.IsTournamentExpired())
        {
            Debug.Log("TournamentExpired");
            Leave();
            return;
        }
        if (oldTournament.IsPendingScore)
        {
            Debug.Log("Result hasn't been posted");
            Leave();
        }
        else
        {
            LevelLoadController.LoadNextLevelFromSequence();
            CloseWindow();
        }
    }

    public void Leave()
    {
        GameController.Instance.QuitMatch3Level();
    }

    public void PostResult()
    {
        // Taps are ignored while a post is running or after a post has succeeded.
        if (_canPostAgain)
        {
            _canPostAgain = false;
            errorText.gameObject.SetActive(false);

            loadingCircle.SetActive(true);
            GameController.Instance.Tournaments.PostPendingScore(GameController.Instance.Tournaments.GetActiveTournament(), OnPostResult);
        }
    }

    public void OnPostResult(bool status)
    {
        if (status)
        {
            var tournament = GameController.Instance.Tournaments.GetActiveTournament();

            if (tournament != null)
            {

                // The loading circle stays on until the leaderboard callback hides it.
                GameController.Instance.Tournaments.GetLeaderboard(tournament.Id, RecieveCallbackAndUpdateLeaderboard);
                continueB.SetActive(true);
                refreshResultB.SetActive(false);
            }

        }
        else
        {
            loadingCircle.SetActive(false);
            errorText.gameObject.SetActive(true);
        }
        // A failed post reopens the retry, and a successful one keeps it closed.
        _canPostAgain = !status;
    }
}
