// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation (Unity engine, not served by any registry): the operation SendWebRequest returns; it completes when the player loop sees its request done.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; private set; }

        /// <summary>Polled by the player loop; the first poll after the request finished completes the operation.</summary>
        public override bool isDone
        {
            get
            {
                if (!base.isDone && webRequest.isDone)
                    Complete();
                return base.isDone;
            }
        }
    }
}
