// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine, not served by any registry): a real HTTP request sent on a background task; done when the task finishes.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private Task<WebAnswer> _task;

        internal UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        /// <summary>Starts the request; the returned operation is done when the answer (or the failure) is in.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var handler = downloadHandler;
            _task = WebTransport.Track(WebTransport.Send(method, url, null, null, 0, CancellationToken.None).ContinueWith(t =>
            {
                if (handler != null && t.Result.NetworkError == null)
                    handler.ReceiveData(t.Result.Body);
                return t.Result;
            }, TaskContinuationOptions.ExecuteSynchronously));
            return new UnityWebRequestAsyncOperation(this);
        }

        public bool isDone
        {
            get { return _task != null && _task.IsCompleted; }
        }

        public bool isNetworkError
        {
            get { return isDone && _task.Result.NetworkError != null; }
        }

        /// <summary>The HTTP status, 0 until an answer arrives.</summary>
        public long responseCode
        {
            get { return isDone ? _task.Result.Code : 0; }
        }

        /// <summary>Null on success; the transport error, or "HTTP/1.1 code reason" for an HTTP error.</summary>
        public string error
        {
            get { return isDone ? _task.Result.ErrorText("HTTP/1.1 ") : null; }
        }

        // The answer is held in managed memory, so there is nothing native to release.
        public void Dispose()
        {
        }
    }
}
