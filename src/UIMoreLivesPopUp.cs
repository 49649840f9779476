/*
 * Extends the lives popup with a full heart refill bought with coins and a countdown to the next
 * heart. Opening reads the one-heart price and calls OnHeartsChanged, which HeartsUpdated events
 * also trigger. While hearts are below the limit, the timer and the buy button are shown. A
 * purchase either refills hearts and reports Accepted, or sends the player to the bank and reopens
 * this popup when the bank closes.
 */
using System;
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;

public class UIMoreLivesPopUp : UILivesPopup
{
    [SerializeField]
    private GameObject _buyButton;

    [SerializeField]
    private GameObject _timerDescriptionText;

    [SerializeField]
    private UIUpdater _timerUpdater;
    
    [SerializeField]
    private TMP_Text _timerText;

    [SerializeField]
    private TMP_Text _coinsText;

    /// <summary>
    /// Read on each open; the same value is shown, spent and tracked.
    /// </summary>
    private int _heartPrice;

    public override void ReceiveUIEvents(UIEventsArgs args)
    {
        // The base handling keeps the ad button in step before hearts are checked.
        base.ReceiveUIEvents( args );

        switch (args.eventType)
        {
            case UIEventType.HeartsUpdated:
                OnHeartsChanged();
                break;
            default:
                break;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        _heartPrice = ResourceManager.GetGameSettings().oneHeartPrice;
        _coinsText.text = _heartPrice.ToString();

        OnHeartsChanged();
    }
    
    public void OnHeartsChanged()
    {
        Debug.Log("call get more hearts");
        if (!GameController.Instance.IsHeartsLimitReached())
        {
            _timerText.gameObject.SetActive(true);
            _timerDescriptionText.SetActive(true);
            _buyButton.SetActive(true);

            // The updater rewrites the timer text with the remaining recovery time; it stops when
            // hearts are full.
            _timerUpdater.StartUpdater(() =>
            {
                _timerText.text = GetHeartRecoveryTimeLeftString();
            });
        }
        else
        {
            _timerUpdater.StopUpdater();
            _timerText.gameObject.SetActive(false);
            _timerDescriptionText.SetActive(false);
            _buyButton.SetActive(false);
        }
    }

    private string GetHeartRecoveryTimeLeftString()
    {
        // Seconds become minutes and seconds only: 125 gives 02:05, and 3725 (one hour, two
        // minutes, five seconds) also gives 02:05, because hours are not printed.
        TimeSpan timespan = new TimeSpan(0, 0, GameController.Instance.GetHeartRecoveryTimeLeft());
        return string.Format("{0:00}:{1:00}", timespan.Minutes, timespan.Seconds);
    }

    public void BuyMoreButtonAction()
    {
        var parameters = new PopupCallbackParameters();
        if (GameController.Instance.TrySpendCoins(_heartPrice, false))
        {
            if (AnalyticsController.HasInstance)
                AnalyticsController.Instance.TrackLivesRefillForCoins(_heartPrice);

            GameController.Instance.RefillHearts();
            StorageController.Instance.SaveAll(false);
            parameters.CallbackType = PopupCallbackType.Accepted;

            // The callback is called directly here, and CloseWindow then clears it.
            if (_callback != null)
            {
                _callback(parameters);
            }

            CloseWindow();
        }
        else
        {
            UIBankPopup bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            // Copied before CloseWindow clears _callback, so the bank's close callback can reopen
            // this popup with the original callback.
            var curCallback = _callback;
            bankPopup.OpenPopup(x => OpenPopup(curCallback));
            bankPopup.OnOffersTabClick();
            // The source is Match3 in Match3Scene and Default in any other scene.
            bankPopup.SetSource( (SceneLoader.Instance.CurrentSceneName == "Match3Scene") ? "Match3" : "Default", "MoreLives");
            bankPopup.BringToTheForeground();
            CloseWindow();
        }
    }

    public void CloseByButton()
    {
        var parameters = new PopupCallbackParameters();;  
        parameters.CallbackType = PopupCallbackType.Denied;

        CloseWindow(parameters);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }
}
