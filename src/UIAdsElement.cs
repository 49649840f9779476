/*
 * Rewarded-ad button for one ad location. UpdateElement asks the ads system on GameController and
 * picks one of three states. The button is hidden, or shown and clickable when an ad is available,
 * or shown but disabled with a countdown while an ad is waiting and the timer is enabled in the
 * ads settings. Clicking opens the rewarded video popup for the available unit. A language switch
 * rebuilds the state, so the label is localized again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIAdsElement : MonoBehaviour, ILocalize
{
    [SerializeField] private AdLocation _location;
    [SerializeField] private string _localizationKey;
    [SerializeField] private TMPro.TMP_Text _textElement;
    [SerializeField] private UIUpdater _updater;
    [SerializeField] private Button _button;
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _activeSprite;
    [SerializeField] private Sprite _disabledSprite;
    [SerializeField] private TextStyleComponent _textStyleComponent;

    public void OnAdsButtonClick()
    {
        AdUnit unit;
        if (MonoSingleton<GameController>.Instance.Ads.IsAdAvailable(_location, out unit))
        {
            UIMainController.Instance.GetWindow<UIRewardedVideoPopup>("RewardedVideo").OpenWindow(unit, _location);
        }
    }

    public void OnLanguageSwitch()
    {
        UpdateElement();
    }

    public void UpdateElement()
    {
        // Any countdown from an earlier call is stopped first, whichever state follows.
        _updater.StopUpdater();

        if (!MonoSingleton<GameController>.HasInstance)
        {
            gameObject.SetActive(false);
            return;
        }

        if (MonoSingleton<GameController>.Instance.Ads == null || !MonoSingleton<GameController>.Instance.Ads.ShouldDisplay(_location))
        {
            gameObject.SetActive(false);
            return;
        }

        AdUnit unit;
        if (MonoSingleton<GameController>.Instance.Ads.IsAdAvailable(_location))
        {
            gameObject.SetActive(true);
            EnableButton();
            return;
        }

        // The out unit is captured by the countdown callback below, which reads this location's
        // remaining seconds from it each time it runs.
        if (ResourceManager.GetAdsSettings().IsTimerEnabled && MonoSingleton<GameController>.Instance.Ads.IsAdWaiting(_location, out unit))
        {
            gameObject.SetActive(true);
            DisableButton();
            _updater.StartUpdater(() =>
            {
                int timeLeft = unit.GetAdUnitLocation(_location).TimeLeft;
                TimeSpan ts = new TimeSpan(0, 0, timeLeft);
                // Hours appear only when needed: 3725 seconds shows as 1:02:05, and 65 seconds as
                // 01:05.
                string time = ts.Hours > 0 ? String.Format("{0:0}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds) : String.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
                _textElement.text = time;
                
                // At zero the countdown stops and the button switches to its enabled look and
                // label.
                if (timeLeft <= 0)
                {
                    _updater.StopUpdater();
                    EnableButton();
                }
            });
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void EnableButton()
    {
        _button.interactable = true;
        // The label shows the localized key from the Common group, replacing any countdown text.
        _textElement.text = Language.Get(_localizationKey, "Common");
        // The image and the text style component are optional.
        if (_image != null)
        {
            _image.sprite = _activeSprite;
        }
        if (_textStyleComponent != null)
        {
            _textStyleComponent.ApplyActiveStyle();
        }
    }

    private void DisableButton()
    {
        _button.interactable = false;
        if (_image != null)
        {
            _image.sprite = _disabledSprite;
        }
        if (_textStyleComponent != null)
        {
            _textStyleComponent.ApplyNotActiveStyle();
        }
    }

    private bool IsAdAvailable()
    {
        if (!MonoSingleton<GameController>.HasInstance)
        {
            return false;
        }

        if (MonoSingleton<GameController>.Instance.Ads == null)
        {
            return false;
        }

        return MonoSingleton<GameController>.Instance.Ads.IsAdAvailable(_location);
    }
}
