/*
 * Generic reward popup for coins, lives or a Facebook reward. ChangeRewardPopUp first resets every
 * section, then fills the text and shows only the parts for the chosen type. For coins, Continue
 * flies a coin reward from startPointOfCoinAnim and closes when the flight ends; other types close
 * at once. Closing reports Accepted to any pending callback and sends the coin total to open
 * windows.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIRewardWindow : UIPopupWindow
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI rewardText;
    public Image catImg;

    public GameObject facebookSet;
    public GameObject coinsAddedSet;
    public GameObject lifeSet;
    public RectTransform startPointOfCoinAnim;

    private UIRewardType _rewardType;
    /// <summary>
    /// Built only for the Coins type and read by the coin animation.
    /// </summary>
    private BaseReward _coinReward;
    /// <summary>
    /// True while the coin animation runs, so repeated Continue presses are ignored.
    /// </summary>
    private bool isReceiving;
    
    public void ChangeRewardPopUp(UIRewardType rewardType, int coinCount, int lifesCount = 0)
    {
        // Everything is hidden first, so a reused popup shows only the chosen type's parts.
        Refresh();
        titleText.text = Language.Get("RewardTitleText", "Common");
        
        _rewardType = rewardType;
        switch (_rewardType)
        {
            case UIRewardType.Coins:
                rewardText.text = string.Format(Language.Get("RewardText.Coins", "Common"), coinCount);
                catImg.gameObject.SetActive(true);
                coinsAddedSet.SetActive(true);
                _coinReward = BaseReward.CreateRewardByType(RewardType.Coins, coinCount);
                break;
            case UIRewardType.Lifes:
                // The lives text takes a plural form chosen by lifesCount, then has the number
                // formatted into it; coinCount is not used here.
                rewardText.text = string.Format(LocalizationUtils.GetPluralized("RewardText.Lifes", "Common", lifesCount), lifesCount);
                lifeSet.SetActive(true);
                break;
            case UIRewardType.Facebook:
                rewardText.text = string.Format(Language.Get("RewardText.Facebook", "Common"), coinCount);
                catImg.gameObject.SetActive(true);
                facebookSet.SetActive(true);
                break;
        }
        
        
    }

    private void Refresh()
    {
        catImg.gameObject.SetActive(false);
        lifeSet.SetActive(false);
        facebookSet.SetActive(false);
        coinsAddedSet.SetActive(false);
        titleText.text = string.Empty;
        rewardText.text = string.Empty;
    }
    
    public void OnContinueButtonClick()
    {            
        if (_rewardType == UIRewardType.Coins)
        {
            if(isReceiving)
                return;
            
            // Coin presses before the window is fully open are dropped, not queued.
            if (IsWindowCompletelyOpen())
            {
                isReceiving = true;
                UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                // With no game window there is nothing to animate, so the flag is reset and the
                // popup closes straight away.
                if (gameWindow != null)
                {
                    gameWindow.RewardAnimation.PlayRewardAnimation(_coinReward, startPointOfCoinAnim,
                        () =>
                        {
                            isReceiving = false;
                            CloseWindow();
                        });
                }
                else
                {
                    isReceiving = false;
                    CloseWindow();
                }
            }
        }
        else
        {
            CloseWindow();
        }
    }

    public override void CloseWindow()
    {
        if (_callback != null)
        {
            _callback(new PopupCallbackParameters {CallbackType = PopupCallbackType.Accepted});
            _callback = null;
        }
        
        base.CloseWindow();
        
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        // Null-checked because GetWindow can return no game window, a case the Continue path also
        // handles.
        if (gameWindow != null)
        {
            gameWindow.RewardAnimation.KillRewardAnimation();
        }

        UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs
        {
            eventType = UIEventType.CoinsUpdated,
            NewValue = MonoSingleton<GameController>.Instance.GetCoins()
        });
    }
}
