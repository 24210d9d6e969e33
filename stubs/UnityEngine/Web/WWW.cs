// Stand-in for Unity's UnityEngine.WWW (QueueManager's reachability probe): a GET through UnityWebRequest, yielded as a
// CustomYieldInstruction. Refused and unknown hosts fail at once; a host that does not answer, within 5 s.
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly UnityWebRequest request;
        readonly UnityWebRequestAsyncOperation operation;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.timeout = 5;
            operation = request.SendWebRequest();
        }

        public override bool keepWaiting { get { return !operation.isDone; } }

        /// <summary>Null while loading and on success; the transport error, or "404 Not Found" for an HTTP error status.</summary>
        public string error
        {
            get
            {
                if (!operation.isDone) return null;
                if (request.isNetworkError) return request.error;
                return request.isHttpError ? request.error.Substring("HTTP/1.1 ".Length) : null;
            }
        }

        public string text { get { return operation.isDone ? request.downloadHandler.text : ""; } }
    }
}
