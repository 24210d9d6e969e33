// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest, UnityWebRequestAsyncOperation and DownloadHandler: real HTTP
// through one shared HttpClient. The request runs on the thread pool; its outcome is copied onto the request on the main
// thread at the start of the first frame after it arrived, and only then does the operation's isDone turn true. A 5 s connect
// timeout, no overall timeout (Unity's default). isNetworkError only for transport failures; any HTTP status fills
// downloadHandler.text, and 4xx/5xx also set isHttpError and error.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        internal static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(5) })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        readonly HttpMethod method;
        readonly string url;
        readonly byte[] body;
        readonly CancellationTokenSource abort = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;

        /// <summary>Seconds for the whole request, 0 for none (Unity's default); only WWW sets it.</summary>
        internal int timeout;

        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(HttpMethod method, string url, byte[] body)
        {
            this.method = method;
            this.url = url;
            this.body = body;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(HttpMethod.Get, uri, null); }

        /// <summary>An empty form sends no body, as in Unity.</summary>
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            byte[] data = formData != null ? formData.data : null;
            return new UnityWebRequest(HttpMethod.Post, uri, data != null && data.Length > 0 ? data : null);
        }

        /// <summary>Unity's escaping: UTF-8, space as '+', lowercase %xx for controls, non-ASCII and @&amp;;:&lt;&gt;=?"'/\!#%+$,{}|^[]`.</summary>
        public static string EscapeURL(string s)
        {
            if (string.IsNullOrEmpty(s)) return s;
            const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            var text = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == ' ') text.Append('+');
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0) text.Append('%').Append(b.ToString("x2"));
                else text.Append((char)b);
            }
            return text.ToString();
        }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation == null) operation = new UnityWebRequestAsyncOperation(Task.Run(Fetch), Complete);
            return operation;
        }

        /// <summary>Aborts a request still in flight.</summary>
        public void Dispose() { abort.Cancel(); }

        async Task<Outcome> Fetch()
        {
            try
            {
                using (var limit = CancellationTokenSource.CreateLinkedTokenSource(abort.Token))
                using (var request = new HttpRequestMessage(method, url))
                {
                    if (timeout > 0) limit.CancelAfter(TimeSpan.FromSeconds(timeout));
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request, limit.Token).ConfigureAwait(false))
                    {
                        string text = await response.Content.ReadAsStringAsync(limit.Token).ConfigureAwait(false);
                        int code = (int)response.StatusCode;
                        return new Outcome { code = code, text = text, error = code >= 400 ? "HTTP/1.1 " + code + " " + response.ReasonPhrase : null };
                    }
                }
            }
            catch (Exception e)
            {
                return new Outcome { networkError = true, error = TransportError(e) };
            }
        }

        string TransportError(Exception e)
        {
            if (abort.IsCancellationRequested) return "Request aborted";
            if (e is OperationCanceledException) return "Request timeout";
            if (e is UriFormatException || e is ArgumentException || e is InvalidOperationException || e is NotSupportedException) return "Malformed URL";
            switch ((e as HttpRequestException)?.HttpRequestError)
            {
                case HttpRequestError.NameResolutionError: return "Cannot resolve destination host";
                case HttpRequestError.ConnectionError: return "Cannot connect to destination host";
                case HttpRequestError.SecureConnectionError: return "Unable to complete SSL connection";
                case HttpRequestError.ResponseEnded: return "Failed to receive data";
                default: return "Unknown Error";
            }
        }

        /// <summary>Runs on the main thread, once the fetch is over.</summary>
        void Complete(Outcome outcome)
        {
            responseCode = outcome.code;
            error = outcome.error;
            isNetworkError = outcome.networkError;
            downloadHandler.text = outcome.text ?? "";
        }

        internal sealed class Outcome
        {
            internal int code;
            internal string text;
            internal string error;
            internal bool networkError;
        }
    }

    /// <summary>What Send yields: isDone turns true on the main thread, at the start of the frame after the answer arrived.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly Task<UnityWebRequest.Outcome> fetch;
        readonly Action<UnityWebRequest.Outcome> complete;

        internal UnityWebRequestAsyncOperation(Task<UnityWebRequest.Outcome> fetch, Action<UnityWebRequest.Outcome> complete)
        {
            this.fetch = fetch;
            this.complete = complete;
            Engine.FrameStarted += Poll;
        }

        void Poll()
        {
            if (!fetch.IsCompleted) return;
            Engine.FrameStarted -= Poll;
            complete(fetch.Result);
            isDone = true;
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";

        internal DownloadHandler() { }
    }
}
