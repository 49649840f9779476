/*
 * Stubs for browser features: on this build the browser queries throw NotSupportedException, and
 * request IDs are parsed from the page query string.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;


public static class WebGLUtils
{
    private static Regex _requestIdRegex = new Regex(@"&request_ids=([\d,]+)");

    public static void AppFocus()
    {

    }


    public static string GetBrowserVersion()
    {
        throw new NotSupportedException("Not supported on this platform");
    }

    public static string GetOperatingSystem()
    {
        throw new NotSupportedException("Not supported on this platform");
    }

    public static string GetUserAgentString()
    {
        throw new NotSupportedException("Not supported on this platform");
    }

    public static void RemoveBackground()
    {
    }

    public static string[] GetAppRequestIds()
    {
        string queryString = AppUtils.GetQueryString();
        // Decoded twice, so IDs that were percent-encoded twice still end as digits and commas the
        // regex can match.
        queryString = WWW.UnEscapeURL(queryString);
        queryString = WWW.UnEscapeURL(queryString);
        Debug.Log(queryString);
        var match = _requestIdRegex.Match(queryString);
        // Returns null when no request_ids parameter is present.
        return match.Success ? match.Groups[1].Value.Split(',') : null;
    }
}
