/*
 * Shows the final popup once a daily-challenge sequence is finished. OpenWindow chooses a share
 * button or a plain button depending on whether sharing is available for the challenge, fills in
 * the title, text and the challenge's icon loaded from its asset bundle, and switches the HUD to
 * the inventory view. SetData fills the tournament panel, which appears once the window reaches
 * the Open state. The continue button, or a SocialPostShared UI event after sharing, quits the
 * match-3 level.
 */
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISequenceCompleteWindow : UIBaseWindow
{
    [SerializeField] private GameObject _shareButton;
    [SerializeField] private GameObject _defaultButton;
    [SerializeField] private string _shareTextKey;
    [SerializeField] private Image _rewardImg;
    [SerializeField] private UIM3TournamentPanel _m3TournamentPanel;

    public TMP_Text LevelNum;
    public TMP_Text ContentText;

    public override void OpenWindow()
    {
        base.OpenWindow();

        var currentChallenge = GameController.Instance.DailyChallenges.GetCurrentPlayingChallenge();

        bool isShareAvailable = SocialController.Instance.IsShareAvailable(currentChallenge);
        _shareButton.SetActive(isShareAvailable);
        // Exactly one of the two buttons is active at a time.
        _defaultButton.SetActive(!isShareAvailable);

        LevelNum.text = string.Format(Language.Get("PopupTitle.LevelSeq", "Match3"), LevelLoadController.CurrSequenceNum, LevelLoadController.CurrSequenceLength);

        var completedLvls = LevelLoadController.CurrSequenceNum;
        // When sharing is available, the text comes from the configured key in the "Common" table;
        // otherwise the completed count picks the plural form and fills in both the count and the
        // sequence length, as in 5 of 5.
        ContentText.text = isShareAvailable ? Language.Get(_shareTextKey, "Common") :
            string.Format(LocalizationUtils.GetPluralized("All_levels_completed_skins", "Match3", completedLvls), completedLvls, LevelLoadController.CurrSequenceLength);

        _rewardImg.sprite = AssetBundlesLoader.Instance.GetBundleAssetByName<Sprite>(currentChallenge.IconBundle, currentChallenge.IconPath, true);

        HUDController.Instance.coinsCountTextElement.text = GameController.Instance.GetCoins().ToString();
        HUDController.Instance.starsCounterTextElement.text = GameController.Instance.GetStars().ToString();

        HUDController.Instance.HideHUD();
        HUDController.Instance.ShowInventory();
        HUDController.Instance.ShowAlice(true);
        HUDController.Instance.DisableButtons();
    }

    public override void OnWindowStateChanged()
    {
        base.OnWindowStateChanged();

        if (CurrentState == WindowState.Open)
        {
            _m3TournamentPanel.ShowPanel();
        }
    }

    public override void ReceiveUIEvents(UIEventsArgs args)
    {
        UIEventType eventType = args.eventType;

        switch (eventType)
        {
            case UIEventType.SocialPostShared:
                // A finished share leads out of the level the same way the continue button does.
                ButtonContinueAction();
                break;
            default:
                break;
        }
    }

    public void SetData(LevelFinishData levelFinishData, int finishedLevel)
    {
        _m3TournamentPanel.SetData(levelFinishData, finishedLevel);
    }

    public void ButtonContinueAction()
    {
        GameController.Instance.QuitMatch3Level();
    }

    public void OnShareButtonClick()
    {
        var currentChallenge = GameController.Instance.DailyChallenges.GetCurrentPlayingChallenge();
        SocialController.Instance.ShareWithLogin(currentChallenge);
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
