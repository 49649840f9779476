/*
 * Lives messages between Facebook friends: asking friends for lives, sending lives, and the inbox of
 * lives requests and gifts other players sent (Facebook app requests to this player).
 * The game server's check reports how many messages wait (UpdateMessagesCount); the count is shown
 * through a MessagesCounterUpdated UI event. StartMessagesReceiver reads the waiting app requests
 * from the Graph API and hands them, one RequestInfo per sender and kind, to OnRequestsReady;
 * accepting a gift or answering a request deletes those app requests.
 * A request is a gift when its data is "gift" or its message is the gift text
 * (FacebookSocialPlatform sends gifts with that text); requests carrying invitation data ("inv")
 * are left to the invitation code.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

public class MessagesManager : SimpleMonoSingleton<MessagesManager>
{
    private const string APP_REQUESTS_QUERY = "/me/apprequests?fields=id,from,message,data";
    private const string GIFT_DATA = "gift";
    private const string INVITATION_DATA = "inv";

    /// <summary>
    /// Called with (error, requests) when StartMessagesReceiver has read the inbox.
    /// </summary>
    public Action<bool, List<RequestInfo>> OnRequestsReady;

    private int _messagesCount;
    private readonly List<AppRequest> _appRequests = new List<AppRequest>();

    private class AppRequest
    {
        public string Id;
        public string SenderId;
        public RequestInfo.RequestType Type;
    }

    /// <summary>
    /// Shows the known message count on the windows (again after a scene load).
    /// </summary>
    public void Init()
    {
        NotifyMessagesCount();
    }

    public void UpdateMessagesCount(int count)
    {
        _messagesCount = Mathf.Max(0, count);
        NotifyMessagesCount();
    }

    public void StartMessagesReceiver()
    {
        FacebookSocialPlatform platform = SocialController.Instance.FriendsPlatform;
        if (platform == null || !platform.IsLoggedIn() || platform.GraphAPIRequester == null)
        {
            ReportRequests(true, null);
            return;
        }

        platform.GraphAPIRequester.API(APP_REQUESTS_QUERY, HttpMethod.GET, OnAppRequestsReceived);
    }

    /// <summary>
    /// Asks the friends with these ids for lives; onDone runs once the request dialog is over.
    /// </summary>
    public void AskLives(List<string> friendIds, bool allSelected, Action onDone)
    {
        FacebookSocialPlatform platform = SocialController.Instance.FriendsPlatform;
        if (friendIds == null || friendIds.Count == 0 || platform == null || !platform.IsLoggedIn())
        {
            CallDone(onDone);
            return;
        }

        int count = friendIds.Count;
        platform.FacebookAskLives(friendIds, success =>
        {
            if (success)
            {
                MonoSingleton<AnalyticsController>.Instance.TrackRequestHearts(count, allSelected);
            }
            CallDone(onDone);
        });
    }

    /// <summary>
    /// Sends a life to each friend with these ids; onDone runs once the request dialog is over.
    /// </summary>
    public void SendLives(List<string> friendIds, bool allSelected, Action onDone)
    {
        FacebookSocialPlatform platform = SocialController.Instance.FriendsPlatform;
        if (friendIds == null || friendIds.Count == 0 || platform == null || !platform.IsLoggedIn())
        {
            CallDone(onDone);
            return;
        }

        int count = friendIds.Count;
        bool byRequest = AllAskedForLives(friendIds);
        platform.FacebookSendLives(friendIds, success =>
        {
            if (success)
            {
                MonoSingleton<AnalyticsController>.Instance.TrackSendHearts(count, byRequest, allSelected);
            }
            CallDone(onDone);
        });
    }

    /// <summary>
    /// Takes the gifts from these senders out of the inbox.
    /// </summary>
    public void AcceptGift(List<string> senderIds)
    {
        RemoveAppRequests(senderIds, RequestInfo.RequestType.Gift);
    }

    /// <summary>
    /// Takes the lives requests from these senders out of the inbox (they have been answered).
    /// </summary>
    public void CloseRequest(List<string> senderIds)
    {
        RemoveAppRequests(senderIds, RequestInfo.RequestType.Request);
    }

    private void OnAppRequestsReceived(IGraphResult result)
    {
        if (result == null || !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.RawResult))
        {
            ReportRequests(true, null);
            return;
        }

        FacebookSocialPlatform platform = SocialController.Instance.FriendsPlatform;
        string giftMessage = Language.Get("FacebookIncomingGift", "Facebook");
        var requests = new List<RequestInfo>();
        _appRequests.Clear();

        JSONArray data = JSON.Parse(result.RawResult)["data"].AsArray;
        int count = data == null ? 0 : data.Count;
        for (int i = 0; i < count; i++)
        {
            JSONNode item = data[i];
            string kind = item["data"].Value;
            if (!string.IsNullOrEmpty(kind) && kind.Contains(INVITATION_DATA))
            {
                continue;
            }

            var appRequest = new AppRequest
            {
                Id = item["id"].Value,
                SenderId = item["from"]["id"].Value,
                Type = kind == GIFT_DATA || item["message"].Value == giftMessage
                    ? RequestInfo.RequestType.Gift
                    : RequestInfo.RequestType.Request
            };
            _appRequests.Add(appRequest);

            RequestInfo info = requests.Find(x => x.Sender.FriendId == appRequest.SenderId && x.Type == appRequest.Type);
            if (info != null)
            {
                info.Count++;
                continue;
            }

            FacebookSocialPlatform.FBFriend sender = platform.GetFriendById(appRequest.SenderId)
                ?? new FacebookSocialPlatform.FBFriend(appRequest.SenderId, item["from"]["name"].Value, string.Empty, true);
            requests.Add(new RequestInfo(sender, appRequest.Type, 1));
        }

        _messagesCount = _appRequests.Count;
        NotifyMessagesCount();
        ReportRequests(false, requests);
    }

    private void RemoveAppRequests(List<string> senderIds, RequestInfo.RequestType type)
    {
        if (senderIds == null)
        {
            return;
        }

        List<AppRequest> removed = _appRequests.FindAll(x => x.Type == type && senderIds.Contains(x.SenderId));
        for (int i = 0; i < removed.Count; i++)
        {
            _appRequests.Remove(removed[i]);
            FB.API("/" + removed[i].Id, HttpMethod.DELETE);
        }

        if (removed.Count > 0)
        {
            _messagesCount = Mathf.Max(0, _messagesCount - removed.Count);
            NotifyMessagesCount();
        }
    }

    private bool AllAskedForLives(List<string> friendIds)
    {
        for (int i = 0; i < friendIds.Count; i++)
        {
            string id = friendIds[i];
            if (!_appRequests.Exists(x => x.Type == RequestInfo.RequestType.Request && x.SenderId == id))
            {
                return false;
            }
        }
        return true;
    }

    private void ReportRequests(bool error, List<RequestInfo> requests)
    {
        if (OnRequestsReady != null)
        {
            OnRequestsReady(error, requests);
        }
    }

    private void NotifyMessagesCount()
    {
        if (!UIMainController.HasInstance())
        {
            return;
        }

        UIMainController.Instance.NotifyActiveWindows(new UIEventsMessagesArgs
        {
            eventType = UIEventType.MessagesCounterUpdated,
            count = _messagesCount
        });
    }

    private static void CallDone(Action onDone)
    {
        if (onDone != null)
        {
            onDone();
        }
    }
}
