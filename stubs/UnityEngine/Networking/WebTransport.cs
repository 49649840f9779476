// Stand-in for the HTTP transport inside Unity's WWW and UnityWebRequest (Unity engine, not served by any registry): runs one request on a background task with System.Net.Http.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>What came back from one request: a status and body, or a transport error.</summary>
    internal sealed class WebAnswer
    {
        public long Code;
        public string Reason;
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
        /// <summary>Set when the request never got an HTTP answer (Unity's "network error").</summary>
        public string NetworkError;

        public bool IsHttpError
        {
            get { return NetworkError == null && Code >= 400; }
        }

        /// <summary>Null on success; the transport error, or statusPrefix + "code reason" for an HTTP error.</summary>
        public string ErrorText(string statusPrefix)
        {
            if (NetworkError != null)
                return NetworkError;
            if (IsHttpError)
                return statusPrefix + Code + " " + Reason;
            return null;
        }
    }

    /// <summary>
    /// Sends requests. Only loopback hosts (the game's server stand-in on 127.0.0.1) are contacted, and Facebook's
    /// site answers from its stand-in; any other host is unreachable here and fails the way Unity reports an unresolved host.
    /// file:// URLs and absolute paths are read from disk.
    /// </summary>
    internal static class WebTransport
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        private static readonly List<Task> InFlight = new List<Task>();

        /// <summary>A request that the game waits on: its answer is in by the next frame (AwaitAnswers).</summary>
        public static Task<WebAnswer> Track(Task<WebAnswer> request)
        {
            lock (InFlight)
                InFlight.Add(request);
            return request;
        }

        /// <summary>
        /// At the start of a frame: the answers to the requests sent before it come in, as from a server on this
        /// machine, so that runs repeat frame for frame (a request still unanswered after 10 s is left to come later).
        /// </summary>
        internal static void AwaitAnswers()
        {
            Task[] requests;
            lock (InFlight)
            {
                requests = InFlight.ToArray();
                InFlight.Clear();
            }
            if (requests.Length == 0)
                return;
            try
            {
                Task.WaitAll(requests, TimeSpan.FromSeconds(10));
            }
            catch (AggregateException)
            {
            }
            lock (InFlight)
                foreach (Task request in requests)
                    if (!request.IsCompleted)
                        InFlight.Add(request);
        }

        public static Task<WebAnswer> Send(string method, string url, byte[] body, IDictionary<string, string> headers,
            int timeoutSeconds, CancellationToken abort)
        {
            return Task.Run(() => SendCore(method, url, body, headers, timeoutSeconds, abort));
        }

        private static async Task<WebAnswer> SendCore(string method, string url, byte[] body,
            IDictionary<string, string> headers, int timeoutSeconds, CancellationToken abort)
        {
            var response = new WebAnswer();
            Uri uri;
            if (string.IsNullOrEmpty(url)
                || !(Uri.TryCreate(url, UriKind.Absolute, out uri) || Uri.TryCreate("http://" + url, UriKind.Absolute, out uri)))
            {
                response.NetworkError = "Malformed URL";
                return response;
            }

            if (uri.IsFile)
                return ReadFile(uri, response);

            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                response.NetworkError = "Unsupported Protocol";
                return response;
            }

            // Facebook's site is its stand-in (stubs/Facebook), on this machine: each of its pages is an empty one.
            if (uri.Host == "facebook.com" || uri.Host.EndsWith(".facebook.com", StringComparison.OrdinalIgnoreCase))
            {
                response.Code = 200;
                response.Reason = "OK";
                return response;
            }

            if (!uri.IsLoopback)
            {
                response.NetworkError = "Cannot resolve destination host";
                return response;
            }

            using (var timeout = new CancellationTokenSource())
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(abort, timeout.Token))
            using (var request = new HttpRequestMessage(new HttpMethod(method), uri))
            {
                if (timeoutSeconds > 0)
                    timeout.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));

                if (body != null)
                    request.Content = new ByteArrayContent(body);

                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            if (request.Content == null)
                                request.Content = new ByteArrayContent(new byte[0]);
                            request.Content.Headers.Remove("Content-Type");
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", header.Value);
                        }
                        else
                        {
                            request.Headers.Remove(header.Key);
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }

                try
                {
                    using (var answer = await Client.SendAsync(request, linked.Token).ConfigureAwait(false))
                    {
                        response.Code = (long)answer.StatusCode;
                        response.Reason = answer.ReasonPhrase;
                        foreach (var header in answer.Headers)
                            response.Headers[header.Key] = string.Join(", ", header.Value);
                        foreach (var header in answer.Content.Headers)
                            response.Headers[header.Key] = string.Join(", ", header.Value);
                        response.Body = await answer.Content.ReadAsByteArrayAsync(linked.Token).ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException)
                {
                    response.NetworkError = abort.IsCancellationRequested ? "Request aborted" : "Request timeout";
                }
                catch (HttpRequestException e)
                {
                    var socket = e.InnerException as SocketException;
                    response.NetworkError = socket != null && socket.SocketErrorCode == SocketError.HostNotFound
                        ? "Cannot resolve destination host"
                        : "Cannot connect to destination host";
                }
                catch (Exception)
                {
                    response.NetworkError = "Cannot connect to destination host";
                }
            }
            return response;
        }

        private static WebAnswer ReadFile(Uri uri, WebAnswer response)
        {
            try
            {
                response.Body = File.ReadAllBytes(uri.LocalPath);
                response.Code = 200;
                response.Reason = "OK";
            }
            catch (Exception)
            {
                response.NetworkError = "Cannot connect to destination host";
            }
            return response;
        }
    }
}
