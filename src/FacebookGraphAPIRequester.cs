/*
 * Two Facebook Graph API requesters behind one interface, plus a result type for the second.
 * FBSDKGraphAPIRequester passes each call straight to the SDK. WebGLGraphAPIRequester appends the
 * query to a versioned base address, adds the current access token, accepts GET only, and fetches
 * the URL with WWW in a coroutine on its own MonoBehaviour. The response text and error are
 * wrapped in WebGLGraphResult, which parses the JSON lazily.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;

public class FBSDKGraphAPIRequester : IFBGraphAPIRequester
{
    public void API(string query,
                           HttpMethod method,
                           FacebookDelegate<IGraphResult> callback = null,
                           IDictionary<string, string> formData = null)
    {
        FB.API(query, method, callback, formData);
    }
}

public class WebGLGraphAPIRequester : MonoBehaviour, IFBGraphAPIRequester
{
    public const string FB_GRAPH_API_URL = "https://graph.facebook.com/v2.6";

    public void API(string query,
        HttpMethod method,
        FacebookDelegate<IGraphResult> callback = null,
        IDictionary<string, string> formData = null)
    {
        // The query is appended to the base address with no separator, so it must start with a
        // slash; for example, "/me/friends" gives the base address followed by "/me/friends".
        var url = FB_GRAPH_API_URL + query;

        // Without a "?" the token opens a query string, so "/me" becomes "/me?&access_token=" plus
        // the token; otherwise the token joins the existing parameters.
        url += !url.Contains("?") ? "?&access_token=" : "&access_token=";

        url += AccessToken.CurrentAccessToken.TokenString;

        if (method == Facebook.Unity.HttpMethod.GET)
        {
            StartCoroutine(GetCoroutine(url, callback));
        }
        else
        {
            // Every other method, POST included, throws synchronously before any request is made.
            throw new NotSupportedException("Http method " + method + " is not supported!");
        }
    }

    IEnumerator GetCoroutine(string url, FacebookDelegate<IGraphResult> callback = null)
    {
        WWW www = new WWW(url);
        yield return www;

        // Without a callback, the response is discarded.
        if (callback != null)
        {
            WebGLGraphResult result = new WebGLGraphResult(www.text, www.error);
            callback(result); 
        }
    }
}

public class WebGLGraphResult : IGraphResult
{

    private string _error;
    private string _text;
    private Dictionary<string, object> _dict;

    public WebGLGraphResult(string text, string error)
    {
        _text = text;
        _error = error;
    }

    public bool Cancelled
    {
        // Always false, because a plain web request has no cancel state.
        get { return false; }
    }

    public string Error
    {
        get { return _error; }
    }

    public string RawResult
    {
        get { return _text; }
    }

    public IDictionary<string, object> ResultDictionary
    {
        get
        {
            // Parsed on first access and cached. An empty body, or JSON that is not an object,
            // leaves _dict null, and in the second case the text is parsed again on each access.
            if (_dict == null && !string.IsNullOrEmpty(_text))
            {
                _dict = Json.Deserialize(_text) as Dictionary<string, object>;
            }
            return _dict;
        }
    }

    public IList<object> ResultList
    {
        get { return null; }
    }

    public Texture2D Texture
    {
        get { return null; }
    }
}
