// Stand-in for UnityEngine.Networking's DownloadHandler and DownloadHandlerBuffer (Unity engine, not served by any registry): hold the body a request received.
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] _data;

        /// <summary>The received body; null until the request has an answer.</summary>
        public byte[] data
        {
            get { return _data; }
        }

        internal void ReceiveData(byte[] body)
        {
            _data = body;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
