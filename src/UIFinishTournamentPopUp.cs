/*
 * Shows a finished tournament's placement, score and reward, and claims the reward from the
 * server. SetData must run before OpenWindow, since opening reads the stored tournament to fill
 * the texts, pick the visual set and choose the title. GetReward sends a finish request; on
 * success the callback grants and saves the rewards, queues a tournament-reward popup in the
 * garden event queue and closes the window. A network error closes the window and opens the
 * lost-connection popup instead. The HUD is hidden while the window is open.
 */
using System;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIFinishTournamentPopUp : UIBaseWindow {
    [SerializeField]
    private TextMeshProUGUI _overviewText;
    [SerializeField]
    private TextMeshProUGUI _scoreText;
    [SerializeField]
    private TextMeshProUGUI _placeText;
    [SerializeField]
    private TextMeshProUGUI _titleText;
    /// <summary>
    /// Visual variants indexed by the tournament type's integer value; only the matching one is
    /// activated.
    /// </summary>
    [SerializeField]
    private GameObject[] sets;
    [SerializeField]
    private Image _rewardIcon;
    [SerializeField]
    private TextMeshProUGUI _debugText;

    private M3Tournament _m3Tour;
    /// <summary>
    /// Set while a finish request is pending, so repeated clicks send one request; it is reset once
    /// the response arrives.
    /// </summary>
    private bool _isCheckRewards;

    public override void OpenWindow() {
        base.OpenWindow();
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideHUD();
        // The position is wrapped in a color tag and then inserted into the localized overview
        // format string.
        string t = string.Format("<color=#DF6204FF>{0}</color>", _m3Tour.Position);
        _overviewText.text = string.Format(Language.Get("Tournament.GetRewardOverview", "Tournaments"), t);
        _placeText.text = _m3Tour.Position.ToString();
        _titleText.text = Language.Get(GetTitleKey(), "Tournaments");
        RefreshUI((int) _m3Tour.Type);

        // The tournament id in the debug text is visible only when general settings enable debug
        // mode.
        _debugText.gameObject.SetActive(ResourceManager.GetGeneralSettings().DebugMode);

        AudioClip sound = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<AudioClip>("audioresources", "win_jingle_v3");

        // Game music is paused for the length of the jingle and then resumed; if the clip fails to
        // load, the music is left alone.
        if (sound) { 
            MonoSingleton<AudioManager>.Instance.gameMusic.Pause();
            MonoSingleton<AudioManager>.Instance.PlayUISound(sound);
            InvokeHelper.Invoke(() => {
                MonoSingleton<AudioManager>.Instance.gameMusic.Play();
            }, sound.length);
        }
        
        if (MonoSingleton<AnalyticsController>.HasInstance) {
            MonoSingleton<AnalyticsController>.Instance.TrackTournamentScreen("tour_fin");
        }
    }

    string GetTitleKey() {
        switch (_m3Tour.Type) {
        case M3Tournaments.M3TournamentType.Day:
            return "Tournament.ResultDay";
        case M3Tournaments.M3TournamentType.Week:
            return "Tournament.ResultWeek";
        case M3Tournaments.M3TournamentType.Month:
            return "Tournament.ResultMonth";
        }

        // Any type other than Day, Week or Month falls back to a generic title key.
        return "Tournament.Over";
    }

    public override void CloseWindow() {
        base.CloseWindow();
        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").ShowHUD();
    }

    public void SetData(M3Tournament m3Tour) {
        _m3Tour = m3Tour;
        _isCheckRewards = false;
        
        UpdateIcon();
        _debugText.text = _m3Tour == null ? "null" : _m3Tour.Id;
            
    }

    private void UpdateIcon() {
        var m3Reward = _m3Tour.GetM3Reward();
        
        if (m3Reward != null) {
            _rewardIcon.sprite = m3Reward.GetIcon();
        }
    }

    private void RefreshUI(int type) {
        for (int i = 0; i < sets.Length; i++) {
            sets[i].SetActive(i == type);
        }

        _scoreText.text = _m3Tour.Score.ToString();
    }

    public void GetReward() {

        if (_isCheckRewards) {
            return;
        }

        _isCheckRewards = true;

        MonoSingleton<GameController>.Instance.M3Tournaments.FinishTournament(_m3Tour.Id, OnGetRewardCheckFinish);
    }

    public void OnGetRewardCheckFinish(GameServerResponseStatus status, M3Tournaments.M3TournamentDTO m3t) {
        if (status == GameServerResponseStatus.Ok) {

            // The reward list is received and progress saved only when the tournament has rewards;
            // a success without rewards still queues the popup.
            if (_m3Tour.rewards != null) {
                RewardsList rewards = _m3Tour.GetRewardList();
                if (rewards != null) {
                    rewards.ReceiveAllRewards(false);
                    MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
                }
            }

            // The tournament is captured in a local, because _m3Tour is cleared below, before the
            // queued event's lambda runs.
            var tour = _m3Tour;
            MonoSingleton<GameController>.Instance.GardenSceneGameEventsQueue.Enqueue(new ShowPopupGameEvent<UITournamentRewardPopup>(
                "TournamentReward", w => {
                    w.SetData(tour.Type, tour.GetM3Reward());
                    w.OpenPopup(x => { });
                }, GameEventsPriority.Highest, tour.Id));

            _m3Tour = null;
            CloseWindow();
        }
        else if (status == GameServerResponseStatus.Error) {
            CloseWindow();
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupActionRequireNetwork(x => { });
        }
        else {
            CloseWindow();
        }

        _isCheckRewards = false;
    }
    
    

    public void OnInfoButtonClick() {
       
    }


    public void OnRewardIconClick(RectTransform butRect) {
        // Shows reward details anchored to the clicked button's rect.
        var popup = UIMainController.Instance.GetWindow<DetailRewardPopUp>("DetailRewardPopUp");
        popup.SetData(_m3Tour.GetM3Reward(), butRect);
        popup.OpenWindow();
    }

    private void OnRequestTimeOut() {
        CloseWindow();
    }
}
