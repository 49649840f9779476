/*
 * Keeps the notification panel in sync with hearts, challenges and mail. Mail notifications are
 * cloned from a template into the layout group, one element per mail id. The element that First()
 * returns stays visible and shows the total mail count, and every later element is hidden.
 * Removing a mail destroys its element, then updates and re-activates whichever element First()
 * now returns. Start subscribes to the social platform's logout event to hide the hearts element,
 * and OnDestroy unsubscribes only while the controller still exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using UnityEngine;


public class UINotificationsPanel: MonoBehaviour
{
    public UIAdvancedLayoutGroup advancedLayoutGroup;
    public UIHeartsNotificationElement heartsNotificationElement;
    public UISaleNotificationContainer saleNotificationContainer;
    public UIChallengeNotificationElement challengesNotificationElement;
    public  UIMailNotificationElement notificationTemplate;

    [SerializeField]
    private UITweenElementAnimation _tweenAnim;

    /// <summary>
    /// Maps each mail id to its element; the key check in UpdateMailNotifications relies on this so
    /// a mail never gets two elements.
    /// </summary>
    private Dictionary<string, UIMailNotificationElement> _list = new Dictionary<string, UIMailNotificationElement>();

    private void Start()
    {
        UpdateMailNotifications();
        MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogout += ObnFBLogout;
        GameServer.Instance.EnableAutoChecker(20);
    }

    private void OnDestroy()
    {
        if (MonoSingleton<SocialController>.HasInstance)
        {
            MonoSingleton<SocialController>.Instance.FriendsPlatform.OnFbLogout -= ObnFBLogout;
        }
    }

    public void PlayElementAnimation(bool show)
    {
        _tweenAnim.PlayAnimation(show?  "show":"hide");
    }
    
    #region Hearts

    public void UpdateHeartsNotifications(int count)
    {
        heartsNotificationElement.UpdateElement(count);
    }

    #endregion

    #region Mail

    public UIMailNotificationElement GetFirstMailNotification()
    {
        // Returns null when no mail element exists, so callers must handle that case.
        if (_list.Count <= 0)
        {
            return null;
        }

        return _list.First().Value;
    }
    /// <summary>
    /// Ignores which mail arrived and rescans every mail id, keeping elements that already exist.
    /// </summary>
    public void OnMailAdded()
    {
        UpdateMailNotifications();
    }

    public void OnMailRemoved(UIEventsMailsArgs args)
    {
        RemoveNotificationElement(args.MailId);
    }
    #endregion

    private void ObnFBLogout()
    {
        this.heartsNotificationElement.HideElement();
    }

    public void SetEnableChallengeElement(bool isEnable)
    {
        challengesNotificationElement.gameObject.SetActive(isEnable);
    }

    #region Mail

    private void UpdateMailNotifications()
    {
        // Does nothing until progress is loaded; mail that exists earlier is picked up on a later
        // OnMailAdded call.
        if (!MonoSingleton<GameController>.HasInstance || !MonoSingleton<GameController>.Instance.IsProgressLoaded())
        {
            return;
        }
        
        var mailKeys = MonoSingleton<GameController>.Instance.MailSystem.GetMailIds();
        foreach (var key in mailKeys)
        {
            if (!_list.ContainsKey(key))
            {
                AddMailNotificationElement(key);
            }
        }
    }

    private void AddMailNotificationElement(string id)
    {
        var mailListElement = GameObject.Instantiate(this.notificationTemplate.gameObject).GetComponent<UIMailNotificationElement>();
        var mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(id);
        mailListElement.SetMail(mail);
        _list.Add(id, mailListElement);
        // The count lives on the element First() returns, e.g. after a third add that element
        // shows 3.
        _list.First().Value.SetMailCount(_list.Count);
        mailListElement.transform.SetParent(advancedLayoutGroup.transform, false);
        // Only the first added element stays active, so the panel shows a single stacked mail
        // entry.
        if (_list.Count > 1)
        {
            mailListElement.gameObject.SetActive(false);
        }
        advancedLayoutGroup.RebuildLayout();
    }

    private void RemoveNotificationElement(string id)
    {
        // Ids with no element are ignored.
        if (_list.ContainsKey(id))
        {
            var element = _list[id];
            GameObject.Destroy(element.gameObject);
            _list.Remove(id);
            // E.g. with three elements, removing one makes the element First() returns show 2 and
            // activates it, since it may have been one of the hidden ones.
            if (_list.Count > 0)
            {
                var mail = _list.First().Value;
                mail.SetMailCount(_list.Count);
                mail.gameObject.SetActive(true);
            }
        }
    }

    #endregion
}
