// Stand-in for the Facebook SDK's (Facebook.Unity) result interfaces: part of a plain stand-in of a sign-in service; RawResult is the JSON of ResultDictionary.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        bool Cancelled { get; }
    }

    /// <summary>
    /// Empty here, whereas the SDK's ILoginResult also gives the AccessToken of the login.
    /// </summary>
    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IPayResult : IResult
    {
    }

    /// <summary>
    /// One answer of the stand-in: a success holds its values, a failure holds {"error": {"message": ...}}.
    /// </summary>
    internal sealed class LocalResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IPayResult
    {
        private readonly Dictionary<string, object> _dictionary;

        private LocalResult(Dictionary<string, object> dictionary, string error)
        {
            _dictionary = dictionary;
            Error = error;
            RawResult = JsonConvert.SerializeObject(dictionary);
        }

        public static LocalResult Success(Dictionary<string, object> dictionary)
        {
            return new LocalResult(dictionary, null);
        }

        public static LocalResult Failure(string error)
        {
            var body = new Dictionary<string, object> { { "message", error } };
            return new LocalResult(new Dictionary<string, object> { { "error", body } }, error);
        }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary
        {
            get { return _dictionary; }
        }

        public string RawResult { get; private set; }

        /// <summary>
        /// Always false here, whereas the SDK reports true when the user closes its dialog without
        /// finishing.
        /// </summary>
        public bool Cancelled
        {
            get { return false; }
        }

        public string RequestID
        {
            get { return GetString("request"); }
        }

        public string PostId
        {
            get { return GetString("postId"); }
        }

        private string GetString(string key)
        {
            object value;
            return _dictionary.TryGetValue(key, out value) ? value as string : null;
        }
    }
}
