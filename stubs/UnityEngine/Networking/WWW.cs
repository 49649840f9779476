// Stand-in for UnityEngine's WWW (Unity engine, not served by any registry): a real HTTP request run in the background; a coroutine that yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Task<WebAnswer> _task;
        private readonly CancellationTokenSource _abort;
        private readonly string _url;

        /// <summary>A GET request.</summary>
        public WWW(string url)
            : this(url, "GET", null, null)
        {
        }

        /// <summary>A POST of url-encoded form data.</summary>
        public WWW(string url, byte[] postData)
            : this(url, postData, null)
        {
        }

        /// <summary>A POST of the data with extra headers; no data means a GET.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
            : this(url, postData == null ? "GET" : "POST", postData, WithFormContentType(postData, headers))
        {
        }

        private WWW(string url, string method, byte[] postData, Dictionary<string, string> headers)
        {
            _url = url;
            _abort = new CancellationTokenSource();
            _task = WebTransport.Track(WebTransport.Send(method, url, postData, headers, 0, _abort.Token));
        }

        private WWW(string url, Task<WebAnswer> task, CancellationTokenSource abort)
        {
            _url = url;
            _task = WebTransport.Track(task);
            _abort = abort;
        }

        public bool isDone
        {
            get { return _task.IsCompleted; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>Null on success; otherwise the transport error, or "code reason" for an HTTP error.</summary>
        public string error
        {
            get { return isDone ? _task.Result.ErrorText("") : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? _task.Result.Body : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>A new texture holding the downloaded image.</summary>
        public Texture2D texture
        {
            get
            {
                var result = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                var data = bytes;
                if (data.Length > 0)
                    result.LoadImage(data);
                return result;
            }
        }

        /// <summary>The downloaded data opened as an asset bundle (null when it is not one).</summary>
        public AssetBundle assetBundle
        {
            get { return isDone && error == null ? AssetBundle.OpenData(_url, bytes) : null; }
        }

        public void Dispose()
        {
            _abort.Cancel();
        }

        /// <summary>Serves the data from Caching when this url and version are there; otherwise downloads and caches it.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            byte[] cached = Caching.Find(url, version);
            if (cached != null)
                return new WWW(url, Task.FromResult(new WebAnswer { Code = 200, Reason = "OK", Body = cached }), new CancellationTokenSource());

            var abort = new CancellationTokenSource();
            var download = WebTransport.Send("GET", url, null, null, 0, abort.Token).ContinueWith(t =>
            {
                if (t.Result.NetworkError == null && !t.Result.IsHttpError)
                    Caching.Store(url, version, t.Result.Body);
                return t.Result;
            }, TaskContinuationOptions.ExecuteSynchronously);
            var www = new WWW(url, download, abort);
            return www;
        }

        /// <summary>Percent-encodes UTF-8 text; a space becomes '+'.</summary>
        public static string EscapeURL(string s)
        {
            return s == null ? null : WebUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            return s == null ? null : WebUtility.UrlDecode(s);
        }

        private static Dictionary<string, string> WithFormContentType(byte[] postData, Dictionary<string, string> headers)
        {
            var result = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
            if (postData != null && !result.ContainsKey("Content-Type"))
                result["Content-Type"] = "application/x-www-form-urlencoded";
            return result;
        }
    }
}
