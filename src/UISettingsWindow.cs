/*
 * Drives the settings window: audio toggles, push switch, social login and logout, a language
 * picker, name change, and outbound links and support actions. Language buttons are built in
 * CreateWindow from Language.languageFilter, and their flag sprites load on the first OpenWindow.
 * Each open re-syncs the toggles and captions with the audio, social and notification singletons,
 * and OnLanguageSwitch repeats the caption refresh. FbLoginCallBack is subscribed when a login
 * starts, and a flag tracks it so that closing or destroying the window can unsubscribe it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISettingsWindow : UIBaseWindow, ILocalize
{
    [SerializeField] private TMP_Text _fbButtonText;    
    [SerializeField] private TMP_Text _gpButtonText;
    [SerializeField] private GameObject _gpButton;
    [SerializeField] private Toggle _musicToggle;
    [SerializeField] private Toggle _soundToggle;
    [SerializeField] private TMP_Text _languageCodeTextElement;
    [SerializeField] private UILanguageButton _languageButtonElement;
    [SerializeField] private GameObject _languagesGrid;
    [SerializeField] private List<UILanguageButton> _languagesList;
    [SerializeField] private GameObject _buttonFacebook;
    [SerializeField] private GameObject _settingsButtons;
    [SerializeField] private GameObject _languageButtons;
    [SerializeField] private TMP_Text versionTextElement;

    [SerializeField] private GameObject _goPushesButton;
    [SerializeField] private TMP_Text _pushesTextElement;

    private const string LOG_IN_TEXT_KEY = "SettingsWindow.FBLogIn";
    private const string LOG_OUT_TEXT_KEY = "SettingsWindow.FBLogOut";

    private const string PUSHES_ON_TEXT_KEY = "SettingsWindow.PushesOn";
    private const string PUSHES_OFF_TEXT_KEY = "SettingsWindow.PushesOff";

    /// <summary>
    /// True while FbLoginCallBack is attached to OnFbLogin; it guards the unsubscribe in
    /// CloseWindow and OnDestroy.
    /// </summary>
    private bool _fbCallBackIsSetted;

    /// <summary>
    /// Language codes in filter order; after CreateLanguageButtons, index i here matches index i of
    /// _languagesList.
    /// </summary>
    private string[] _languages;
    private int _currentLanguageIndex;
    private bool _languageIconsCreated;
    
    /// <summary>
    /// Written only when a switch completes in OnButtonChangeLanguageSubmit; OnSwitchLanguage
    /// compares against it so that picking the current language does nothing.
    /// </summary>
    [HideInInspector] public string CurrentLanguage;
    
    protected override void CreateWindow()
    {
        base.CreateWindow();

        versionTextElement.text = GetVersionText();
        
        // Must be filled before CreateLanguageButtons, which iterates it.
        _languages = Language.languageFilter.ToArray();
        CreateLanguageButtons();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        // The toggles mirror the current audio state each time the window opens.
        _musicToggle.isOn = MonoSingleton<AudioManager>.Instance.IsMusicOn();
        _soundToggle.isOn = MonoSingleton<AudioManager>.Instance.IsSoundOn();
        
        // Flag icons load only on the first open; later opens return at once.
        CreateLanguageIcons();
        
        UpdateLanguageCodeText();
        UpdateFacebookButton();
        UpdateGpButton();
        
        UpdatePushesButton();
    }

    public override void CloseWindow()
    {
        // The handler is removed only when no user is logged in. While logged in it stays attached
        // after closing, and OnDestroy removes it later.
        if (_fbCallBackIsSetted)
        {
            if (!MonoSingleton<SocialController>.Instance.FriendsPlatform.IsLoggedIn())
            {
                _fbCallBackIsSetted = false;
                MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin -= FbLoginCallBack;
            }
        }
        base.CloseWindow();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Escape goes through SwitchWindow with an empty window name instead of CloseWindow.
        SwitchWindow(string.Empty);
    }

    private void OnDestroy()
    {
        if (_fbCallBackIsSetted)
        {
            _fbCallBackIsSetted = false;
            MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin -= FbLoginCallBack;
        }
    }


    public void OnPushesButtonClick()
    {
        // Flips the stored push setting, then redraws the caption from the new value.
        var eneblePushes = MonoSingleton<RemoteNotifications>.Instance.IsPushesEnabled();
        MonoSingleton<RemoteNotifications>.Instance.SetPushesEnabled(!eneblePushes);
        UpdatePushesButton();
    }


    public void ClickFbButtonAction()
    {
        if (MonoSingleton<SocialController>.Instance.FriendsPlatform.IsLoggedIn())
        {
            MonoSingleton<SocialController>.Instance.FriendsPlatform.FacebookLogout();
            // The caption changes right after the logout call, without waiting for any result.
            _fbButtonText.text = Language.Get(LOG_IN_TEXT_KEY);
        }
        else
        {
            // Removing before adding keeps a single subscription even after repeated clicks.
            MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin -= FbLoginCallBack;
            MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogin += FbLoginCallBack;
            _fbCallBackIsSetted = true;

            // A player who has never logged in sees the sign-in window first; otherwise login
            // starts at once, with an internet check and no login reward type.
            if (!MonoSingleton<StorageController>.Instance.Progress.EverLoginToFacebook)
            {
                UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
            }
            else
            {
                MonoSingleton<SocialController>.Instance.FriendsPlatform.LoginToFbWithInternetChecking(FacebookSocialPlatform.FbLoginRewardedType.None);
            }
            
        }
    }


    public void ClickGpButtonAction()
    {
        // Does nothing when not authenticated; after disconnecting, UpdateGpButton recomputes the
        // button's visibility.
        if (SocialServices.SocialServicesPlatform.IsAuthenticated())
        {
            GplayServices.Disconnect();
            UpdateGpButton();
        }
    }

    /// <summary>
    /// Only success is handled: it opens the reward popup with the Facebook reward type and zero
    /// amounts, and it switches the caption to logout. A failed login changes nothing.
    /// </summary>
    public void FbLoginCallBack(bool succes)
    {
        if (succes)
        {
            var uiRewardWindow = UIMainController.Instance.GetWindow<UIRewardWindow>("RewardReceived");
            uiRewardWindow.ChangeRewardPopUp(UIRewardType.Facebook, 0, 0);
            uiRewardWindow.OpenPopup((x) => { });
            _fbButtonText.text = Language.Get(LOG_OUT_TEXT_KEY);
        }
    }
    
    public void OnSwitchMusic(bool value)
    {
        MonoSingleton<AudioManager>.Instance.SwitchMusic(value);
    }

    public void OnSwitchSound(bool value)
    {
        MonoSingleton<AudioManager>.Instance.SwitchSound(value);
    }
    
    public void OnLanguageButtonClick()
    {
    }

    /// <summary>
    /// Shows the language grid and hides the main settings buttons, or the reverse.
    /// </summary>
    public void EnableButtonLanguage(bool enable)
    {
        _languageButtons.SetActive(enable);
        _settingsButtons.SetActive(!enable);
    }

    /// <summary>
    /// An empty code falls back to EN, and codes not found in _languages are ignored. The loop
    /// returns right after starting the switch, so i still holds the matched index whenever the
    /// callback runs. The callback records the language and marks only the matching button as
    /// active.
    /// </summary>
    public void OnButtonChangeLanguageSubmit(string currentLanguage)
    {
        if (string.Equals(currentLanguage, string.Empty))
        {
            currentLanguage = "EN"; //default if empty
        }

        for (int i = 0; i < _languages.Length; i++)
        {
            if (currentLanguage.Equals(_languages[i]))
            {
                LocalizationUtils.SwitchLanguage(_languages[i], () =>
                {
                    CurrentLanguage = currentLanguage;
                    _currentLanguageIndex = i;
                    
                    for (int j = 0; j < _languagesList.Count; j++)
                    {
                        _languagesList[j].TextAct.gameObject.SetActive(j == _currentLanguageIndex);
                    }
                });
                return;
            }
        }
    }

    /// <summary>
    /// Clears the list but destroys no earlier button objects under the grid; CreateWindow calls it
    /// once. Each button starts with its active text hidden, unless its code equals the current
    /// language's name.
    /// </summary>
    public void CreateLanguageButtons()
    {
        _languagesList.Clear();

        for (int i = 0; i < _languages.Length; i++)
        {
            var item = Instantiate(_languageButtonElement);
            item.transform.SetParent(_languagesGrid.transform, false);
            item.name = _languages[i];
            item.SettingsWindow = this;
            item.TextAct.text = _languages[i];
            item.TextNonAct.text = _languages[i];
            item.TextAct.gameObject.SetActive(false);

            //first set Act language
            if (string.Equals(Language.CurrentLanguage().ToString(), _languages[i]))
            {
                item.TextAct.gameObject.SetActive(true);
            }
 
            item.AddListener();
            _languagesList.Add(item);
        }
    }

    private void CreateLanguageIcons()
    {
        // The asset name is icon_ followed by the language code at the same index; the flag makes
        // this run once per window instance.
        if (_languageIconsCreated)
        {
            return;
        }
        
        _languageIconsCreated = true;
        
        for (var i = 0; i < _languagesList.Count; i++)
        {
            _languagesList[i].FlagImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "LanguageIcons", "icon_" + _languages[i]);
        }
    }
    
    public void OnSwitchLanguage(string currentLanguage)
    {
        // Picking the language already current only closes the picker, without a switch.
        if (CurrentLanguage == currentLanguage)
        {
            EnableButtonLanguage(false);
            return;
        }

        OnButtonChangeLanguageSubmit(currentLanguage);
        EnableButtonLanguage(false);
    }

    public void DisableLanguageText()
    {
        if (_languagesList == null)
        {
            return;
        }

        for (var i = 0; i < _languagesList.Count; i++)
        {
            _languagesList[i].TextAct.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes every language-dependent caption after a language change.
    /// </summary>
    public void OnLanguageSwitch()
    {
        UpdateLanguageCodeText();
        UpdateFacebookButton();
        UpdateGpButton();
        UpdatePushesButton();
    }

    public void OnChangeNameButtonClick()
    {
        // Name input is capped at 15 characters and pre-filled with the stored name.
        var parameters = new UserInputPopupParameters
        {
            Text = Language.Get("SettingsWindow.ChangeName"),
            CharacterLimit = 15,
            InitialValue = MonoSingleton<GameController>.Instance.GetUserInput("name")
        };

        var inputPopup = UIMainController.Instance.GetWindow<UIUserInputWindow>("UserInput");
        inputPopup.OpenPopup(OnNameChanged, parameters);
    }

    public void OnGetFbIdButtonClick()
    {
        // Copies the user's id to the clipboard and shows a confirmation window, which closes
        // itself after 2 seconds through a DOTween delayed call.
        UniClipboard.SetText(AppUtils.GetActualUserId());

        var copyIdPopup = UIMainController.Instance.GetWindow("CopyId");
        copyIdPopup.OpenWindow();

        DOVirtual.DelayedCall(2f, () => { copyIdPopup.CloseWindow(); });
    }

    public void OnReportIssueButtonClick()
    {
        const string email = "support@studio.example";
        // The mail is built from a localized subject and a body that AppUtils generates from two
        // progress values.
        var subject = Language.Get("SettingsWindow.ReportIssueMail.Subject");
        var level = StorageController.Instance.Progress.Coins;
        var coins = StorageController.Instance.Progress.Match3Level;
        var body = AppUtils.GetReportIssueText(level, coins);

        AppUtils.SendEmail(email, subject, body);
    }

    public void OnRateUsButtonClick()
    {
        var rateUsPopup = UIMainController.Instance.GetWindow<UIRateUsPopUp>("RateUs");
        rateUsPopup.OpenWindow();
        // The popup is opened first and then marked as launched from settings.
        rateUsPopup.SetData(RateUsLocation.FromSettings);
    }

    public void OnVisitFacebookButtonClick()
    {
        const string fbUrl = "https://social.example/game-page/";
        // This link uses the default second argument of OpenLinkInNewTab; the other links pass
        // false.
        AppUtils.OpenLinkInNewTab(fbUrl);
    }

    public void OnVisitYoutubeButtonClick()
    {
        const string youtubeUrl = "https://video.example/channel/game-channel/";
        AppUtils.OpenLinkInNewTab(youtubeUrl, false);
    }

    public void OnVisitInstagramButtonClick()
    {
        const string instagramUrl = "https://photos.example/game-page/";
        AppUtils.OpenLinkInNewTab(instagramUrl, false);
    }

    public void OnVisitTwitterButtonClick()
    {
        const string twitterUrl = "https://microblog.example/game-page/";
        AppUtils.OpenLinkInNewTab(twitterUrl, false);
    }

    public void OnPrivacyPolicyLinkClick()
    {
        const string privacyUrl = "http://studio.example/privacy";
        AppUtils.OpenLinkInNewTab(privacyUrl, false);
    }

    public void OnTermsLinkClick()
    {
        const string termsUrl = "http://studio.example/terms";
        AppUtils.OpenLinkInNewTab(termsUrl, false);
    }
    
    private string GetVersionText()
    {
        // Produces the app version, then the build number in parentheses, then bv= and the major
        // bundle version.
        var bundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        return  string.Format("{0} ({1}) bv={2}", Application.version, ResourceManager.GetGeneralSettings().GetBuildNumber(), bundleVersion);
    }
        
    private void UpdateFacebookButton()
    {
        if (MonoSingleton<SocialController>.Instance.FriendsPlatform.IsLoggedIn())
        {
            _fbButtonText.text = Language.Get(LOG_OUT_TEXT_KEY);
        }
        else
        {
            _fbButtonText.text = Language.Get(LOG_IN_TEXT_KEY);
        }
    }

    private void UpdatePushesButton()
    {
        // The button is hidden when pushes can't be configured, but its caption is still updated.
        _goPushesButton.SetActive(MonoSingleton<RemoteNotifications>.Instance.IsPushesConfigurable());

        var key = MonoSingleton<RemoteNotifications>.Instance.IsPushesEnabled() ? PUSHES_ON_TEXT_KEY : PUSHES_OFF_TEXT_KEY;
        _pushesTextElement.text = Language.Get(key);
    }
    
    private void UpdateGpButton()
    {
        // Visible only on Android, and only while the social services platform reports
        // authentication.
        _gpButton.SetActive(Application.platform == RuntimePlatform.Android &&
                            SocialServices.SocialServicesPlatform.IsAuthenticated());
    }

    private void UpdateLanguageCodeText()
    {
        _languageCodeTextElement.text = Language.CurrentLanguage().ToString();
    }
    
    private void OnNameChanged(PopupCallbackParameters obj)
    {
        var newName = obj.CustomData as string;
        // Saves only an accepted, non-empty string; a cancelled popup or empty input leaves the
        // stored name unchanged.
        if (obj.CallbackType == PopupCallbackType.Accepted && !string.IsNullOrEmpty(newName))
        {
            MonoSingleton<GameController>.Instance.SetUserInput("name", newName);
            StorageController.Instance.SaveAll();
        }
    }
}
