/*
 * Shows tournament leaderboards, one tab per tournament type; a tab index is cast directly to
 * M3TournamentType. OpenWindow resets to tab 0, shows a loading spinner and requests all
 * leaderboards. The callback caches them by type and redraws the current tab. ChangeTab highlights
 * the tab, restarts that tournament's countdown and redraws from the cache, so switching tabs
 * needs no new request; tournament events re-run it for the current tab. A board is drawn only
 * when it exists, its tournament is live and its total count reaches the configured minimum.
 * Otherwise the empty view is shown, with the player's own row.
 */
using M3Tournaments;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITournamentRatingWindow : UIBaseWindow
{
	public GameObject elements;
	public GameObject noGroup;
	public GameObject[] noGroupBG;
	public GameObject loadingCircle;
	public UIChangeElement[] uiChangeElements;
	public UITournamentElement myElement;
	public UIUpdater timer;
	public TextMeshProUGUI timerT;

	[SerializeField]
	private GameObject _goOutdated;
	[SerializeField]
	private UIBaseLeaderboardElement _elementMy;
	[SerializeField]
	private UIBaseLeaderboardElement _elementMy2;
	[SerializeField]
	private UIBaseLeaderboardElement _elementPrefab;
	[SerializeField]
	private Transform _elementsRoot;
	[SerializeField]
	private RectTransform _viewportRect;
	[SerializeField]
	private TextMeshProUGUI _debugText;

	/// <summary>
	/// Pool of rows for other players. It grows when a board has more entries than it holds and is
	/// reused on each redraw; spare rows are hidden, not destroyed.
	/// </summary>
	private System.Collections.Generic.List<UIBaseLeaderboardElement> _elementsList = new System.Collections.Generic.List<UIBaseLeaderboardElement>();
	/// <summary>
	/// One leaderboard per tournament type, cleared on every open and filled by the fetch callback.
	/// </summary>
	private System.Collections.Generic.Dictionary<M3TournamentType, M3TournamentLeaderboard> _leaderboard = new System.Collections.Generic.Dictionary<M3TournamentType, M3TournamentLeaderboard>();
	/// <summary>
	/// Index of the selected tab, also used as the M3TournamentType to show.
	/// </summary>
	private int _currentRating;
	/// <summary>
	/// True when the last fetch reported failure; it drives the outdated marker.
	/// </summary>
	private bool _isOutDated = false;

	public override void OpenWindow()
	{
		base.OpenWindow();
		// ChangeTab resets the tab highlight and timer; the panels are then hidden behind the
		// spinner until the callback redraws them.
		ChangeTab(0);
		elements.SetActive(false);
		noGroup.SetActive(false);
		loadingCircle.SetActive(true);
		_leaderboard.Clear();
		MonoSingleton<GameController>.Instance.M3Tournaments.GetLeaderboardData(RecieveCallbackAndUpdateLeaderboard);
		_debugText.gameObject.SetActive(ResourceManager.GetGeneralSettings().DebugMode);
		if (MonoSingleton<AnalyticsController>.HasInstance)
		{
			MonoSingleton<AnalyticsController>.Instance.TrackTournamentClickOn("tour_leaderb");
		}
	}
	public override void ReceiveUIEvents(UIEventsArgs args)
	{
		switch (args.eventType)
		{
			case UIEventType.TournamentExpired:
			case UIEventType.TournamentUpdated:
			{
				ChangeTab(_currentRating);
				break;
			}
		}
	}

	private void RecieveCallbackAndUpdateLeaderboard(bool res,System.Collections.Generic.List<M3TournamentLeaderboard> leaderboard)
	{
		// A failed result is handled like a missing list: any data that came with it is ignored
		// and the empty view is shown.
		_isOutDated = !res;
		elements.SetActive(true);
		
		if (leaderboard != null && !_isOutDated)
		{
			loadingCircle.SetActive(false);
			for(int i = 0; i < leaderboard.Count;i++)
			{
				// If the list holds two boards of the same type, the first one is kept.
				if(!_leaderboard.ContainsKey(leaderboard[i].type))
				{
					_leaderboard.Add(leaderboard[i].type,leaderboard[i]);
				}
			}
			RefreshUIElements((M3TournamentType)_currentRating);
		}else{
			ShowEmptyLeaderboard();
			myElement.ClearUIItemData((M3TournamentType)_currentRating);
			loadingCircle.SetActive(false);
		}

	}

	private void RefreshUIElements(M3TournamentType type)
	{
		if(_leaderboard != null && _leaderboard.ContainsKey(type))
		{
			RefreshUIElements(_leaderboard[type]);
		}else
		{
			RefreshUIElements(null);
		}
		
	}

	private void RefreshUIElements(M3TournamentLeaderboard lb)
	{
		_debugText.text = lb == null ? "null":lb.id;
		bool status = (lb != null);
		M3Tournament tournament = null;
		if(status)
		{
			tournament = MonoSingleton<GameController>.Instance.M3Tournaments.GetTournamentByType(lb.type);
			status &= (tournament != null && !tournament.IsExpired);
			// A live tournament with too few participants in total is still shown as empty.
			status &= lb.totalCount >= ResourceManager.GetTournamentSettings().minValueToShowLB;
		}
		if (status)
		{
			// Every pooled row is hidden first; the loop below reactivates only as many as this
			// board needs.
			_elementsList.ForEach(x => x.gameObject.SetActive(false));
			_elementMy.gameObject.SetActive(false);
			_elementMy2.gameObject.SetActive(false);

			var myIndex = 0;
			var indexInList = 0;

			for (int i = 0; i < lb.list.Count; i++)
			{
				var item = lb.list[i];
				// The player's own entry goes to the two dedicated elements instead of a pooled
				// row. myIndex records its position in the list for the scroll step below.
				if (item.mine)
				{
					_elementMy.gameObject.SetActive(true);
					_elementMy2.gameObject.SetActive(true);
					_elementMy.SetUIItemData(item, tournament);
					_elementMy2.SetUIItemData(item, tournament);
					_elementMy.transform.SetAsLastSibling();
					myIndex = i;
				}
				else
				{
					if (_elementsList.Count <= indexInList)
					{
						_elementsList.Add(Instantiate(_elementPrefab, _elementsRoot, false));
					}
					var element = _elementsList[indexInList];

					element.gameObject.SetActive(true);
					element.SetUIItemData(item, tournament);
					// Moving each row to the end in turn leaves the children in the same order as
					// lb.list.
					element.transform.SetAsLastSibling();
					indexInList++;
				}
			}

			elements.SetActive(true);
			_goOutdated.SetActive(_isOutDated);
			noGroup.SetActive(false);

			// Scrolls so the player's row sits in the middle of the viewport. With row height 100,
			// myIndex 10 and viewport height 400, the target is 10.5*100-200 = 850; with 12 rows
			// the maximum is 1200-400 = 800, so 800 is used. The lower bound of 0 keeps the first
			// rows from scrolling past the top.
			float viewHeight = _elementMy.GetComponent<RectTransform>().rect.height;
			float viewTargetPosY = (myIndex + 0.5f) * viewHeight - _viewportRect.rect.height * 0.5f;
			float viewMaxPosY = lb.list.Count * viewHeight - _viewportRect.rect.height;
			viewTargetPosY = Mathf.Clamp(viewTargetPosY, 0, viewMaxPosY);
			RectTransform lbTransform = _elementsRoot.GetComponent<RectTransform>();
			lbTransform.anchoredPosition = new Vector2(lbTransform.anchoredPosition.x, viewTargetPosY);
		}
		else
		{
			ShowEmptyLeaderboard();
			if(lb != null)
			{
                // The board exists but failed a check, so only the player's own entry, found with
                // Find, is shown in myElement.
                myElement.SetUIItemData(lb.list.Find(x => x.mine), (M3TournamentType)_currentRating);
			}else
			{
				myElement.ClearUIItemData((M3TournamentType)_currentRating);
			}
			
        }
    }

	private void ShowEmptyLeaderboard()
	{
		elements.SetActive(false);
		_elementMy2.gameObject.SetActive(false);
		_goOutdated.SetActive(_isOutDated);
		noGroup.SetActive(true);

		// Only the first no-group background is shown.
		for (var i = 0; i < noGroupBG.Length; i++)
		{
			noGroupBG[i].SetActive(i == 0);
		}
	}

	private void UpdateTime(int endTournamentTime)
	{
		// Remaining seconds are counted against server time; once fewer than 1 remain, the updater
		// stops itself.
		int lastTime = endTournamentTime - GameServer.Instance.GetServerTime().value;
		timerT.text = TextUtils.SecondsToText(lastTime);
		if(lastTime < 1)
		{
			timer.StopUpdater();
		}
    }

	public void ChangeTab(int id)
	{
		_currentRating = id;

        M3TournamentType type = (M3TournamentType)id;
		
		for (var i = 0; i < uiChangeElements.Length; i++)
		{
			UpdateUIChangeElement(i, i == id);
		}
		// Stops the previous tab's timer so that only one countdown drives timerT.
		timer.StopUpdater();
        M3Tournament tour = MonoSingleton<GameController>.Instance.M3Tournaments.GetTournamentByType(type);
		// A countdown starts only for a tournament that still has time left; otherwise the empty
		// time text is shown.
		if(tour != null && tour.EndTournamentTime - GameServer.Instance.GetServerTime().value > 0)
		{
			timer.StartUpdater(()=>UpdateTime(tour.EndTournamentTime));
		}
		else
		{
			timerT.text = TextUtils.GetEmptyTimeText();
		}
		RefreshUIElements(type);
    }

	public void OnInfoButtonClick()
	{
		var popup = UIMainController.Instance.GetWindow<UISimplePopupWindow>("TournamentFUE");
		popup.OpenWindow();
		if (MonoSingleton<AnalyticsController>.HasInstance)
		{
			MonoSingleton<AnalyticsController>.Instance.TrackTournamentClickOn("hint");
		}
	}

	private void UpdateUIChangeElement(int index, bool status)
	{
		UIChangeElement uiEl = uiChangeElements[index];
		uiEl.topButBg.enabled = status;
		uiEl.mainBG.enabled = status;
		uiEl.timerBg.enabled = status;
    }
}
