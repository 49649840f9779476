/*
 * Offers ways to get more lives: sending lives, asking friends for lives, or watching an ad at the
 * no-lives location. The ad button is refreshed on open and whenever an AdsUpdated event arrives.
 */
using UnityEngine;
public class UILivesPopup : UIPopupWindow
{
    [SerializeField]
    private GameObject _watchAdElement;

    public override void OpenWindow()
    {
        base.OpenWindow();

        UpdateWatchAdElement();
    }

    public override void ReceiveUIEvents(UIEventsArgs args)
    {
        UIEventType eventType = args.eventType;

        if (eventType != UIEventType.AdsUpdated)
        {
            return;
        }

        UpdateWatchAdElement();
    }

    public virtual void SendLives()
    {
        // Captured before closing, because CloseWindow clears _callback; the copy is then invoked
        // with None.
        var cb = _callback;

        CloseWindow();
        SocialController.Instance.FriendsPlatform.TryOpenSendLives();


        if(cb != null)
            cb(new PopupCallbackParameters { CallbackType = PopupCallbackType.None });
    }

    public virtual void AskForLives()
    {
        var cb = _callback;

        CloseWindow();
        
        SocialController.Instance.FriendsPlatform.TryOpenAskLives();

        if (cb != null)
            cb(new PopupCallbackParameters { CallbackType = PopupCallbackType.None });
    }
    
    public void UpdateWatchAdElement()
    {
        if (_watchAdElement != null)
        {
            _watchAdElement.SetActive(ShouldDisplayWatchAd());
        }
    }

    public void WatchAd()
    {
        AdUnit adUnit;

        if (GameController.Instance.Ads.IsAdAvailable(AdLocation.NoLives, out adUnit))
        {
            GameController.Instance.Ads.ShowAd(adUnit, AdLocation.NoLives);
            // Invokes the popup callback with None, then closes.
            CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.None });
        }
    }

    private bool ShouldDisplayWatchAd()
    {
        // The ad button shows only when ads may be displayed at this location and one is available
        // now.
        if (!GameController.Instance.Ads.ShouldDisplay(AdLocation.NoLives))
        {
            return false;
        }

        return GameController.Instance.Ads.IsAdAvailable(AdLocation.NoLives);
    }
}
