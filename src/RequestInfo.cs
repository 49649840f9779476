/*
 * Describes one incoming request or gift from a Facebook friend, with its count.
 */
using UnityEngine;
using System;

public class RequestInfo
{
    public int Count;
    public FacebookSocialPlatform.FBFriend Sender;
    public RequestType Type;
    /// <summary>
    /// The constructor does not set this, so callers assign it separately.
    /// </summary>
    public Action<UIRequestItem> OnItemClick;

    public enum RequestType
    {
        Request,
        Gift
    }

    public RequestInfo(FacebookSocialPlatform.FBFriend sender, RequestType type, int count)
    {
        this.Sender = sender;
        this.Type = type;
        this.Count = count;
    }
}
