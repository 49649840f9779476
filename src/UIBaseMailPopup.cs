/*
 * Base popup that shows a Mail: a sprite, title, numbered text lines, button label and an optional
 * coin cost. OpenMailPopup fills the view before opening. The continue button fires the accepted
 * callback once and plays a coin reward animation when the mail has a coin reward, closing when
 * the animation completes. CloseWindow fires the callback if it is still pending, clears the mail
 * and stops any reward animation.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBaseMailPopup : UIPopupWindow
{
    public Image mailImage;
    public TMP_Text titleTextElement;
    public TMP_Text[] textElements;
    public TMP_Text buttonTextElement;
    public RectTransform startPointOfCoinAnim;

    public GameObject goCost;
    public TMP_Text costTextElement;

    /// <summary>
    /// When set, the sprite keeps the image's own size instead of SetNativeSize.
    /// </summary>
    [SerializeField] private bool _dontUseNativeSize;

    protected Mail _mail;
    /// <summary>
    /// Set on open and cleared on the first continue click, so later clicks do nothing until the
    /// popup is reopened.
    /// </summary>
    private bool _canPlayAnim = false;

    public override void OpenWindow()
    {
        base.OpenWindow();
        _canPlayAnim = true;
    }

    /// <summary>
    /// The callback reports Accepted even when closing without the continue button, unless continue
    /// has already fired it.
    /// </summary>
    public override void CloseWindow()
    {
        _mail = null;

        if (_callback != null)
        {
            _callback(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
            _callback = null;
        }

        base.CloseWindow();

        UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").RewardAnimation.KillRewardAnimation();
    }

    public void OpenMailPopup(Mail mail, Action<PopupCallbackParameters> callback)
    {
        SetMail(mail);
        OpenPopup(callback);
    }

    /// <summary>
    /// Subclasses override this to add content after the base fields are filled.
    /// </summary>
    protected virtual void SetMail(Mail mail)
    {
        _mail = mail;

        if (mailImage != null)
        {
            mailImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance
                .GetResourceAsset<Sprite>("commonresources", "MailSprites", _mail.UISpriteName, "png");

            if (!_dontUseNativeSize)
            {
                mailImage.SetNativeSize();
            }
        }

        if (titleTextElement != null)
        {
            titleTextElement.text = Language.Get(_mail.TitleTextKey, "Mails");
        }

        // Each text element reads MailTextKey plus "." plus its index. For example, element 2 of
        // key K reads "K.2". A missing key blanks the element.
        for (int i = 0; i < textElements.Length; i++)
        {
            string textKey = string.Format("{0}.{1}", _mail.MailTextKey, i);

            if (Language.Has(textKey, "Mails"))
            {
                string value = Language.Get(textKey, "Mails");

                textElements[i].text = TextUtils.ReplaceDialogueTextByUserInput(value);
            }
            else
            {
                textElements[i].text = string.Empty;
            }
        }

        if (buttonTextElement != null)
        {
            buttonTextElement.text = Language.Get(_mail.ButtonTextKey, "Mails");
        }

        if (goCost != null)
        {
            // Only the first coin reward is shown as the cost.
            CoinsMailReward coinsReward = _mail.Rewards.FirstOrDefault(x => x is CoinsMailReward) as CoinsMailReward;
            if (coinsReward != null)
            {
                goCost.SetActive(true);
                costTextElement.gameObject.SetActive(true);
                costTextElement.text = coinsReward.Coins.ToString();
            }
            else
            {
                goCost.SetActive(false);
                costTextElement.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns null when the mail has no coin reward. It needs _mail, which CloseWindow sets to
    /// null.
    /// </summary>
    public CoinsMailReward GetCurrentCoinsReward()
    {
        return _mail.Rewards.FirstOrDefault(x => x is CoinsMailReward) as CoinsMailReward;
    }

    public void OnContinueButtonClick()
    {
        if (_canPlayAnim)
        {
            _canPlayAnim = false;

            if (_callback != null)
            {
                _callback(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
                _callback = null;
            }

            CoinsMailReward coinReward = GetCurrentCoinsReward();
            if (coinReward != null)
            {
                // The animation starts from startPointOfCoinAnim and closes the window when it
                // completes.
                BaseReward rewardToAnimate = BaseReward.CreateRewardByType(RewardType.Coins, coinReward.Coins);
                RewardAnimController animation = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").RewardAnimation;
                animation.PlayRewardAnimation(rewardToAnimate, startPointOfCoinAnim, () => CloseWindow());
            }
            else
            {
                CloseWindow();
            }
        }
    }
}
