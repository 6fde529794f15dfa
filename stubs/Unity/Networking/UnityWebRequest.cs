// Stand-in of Unity's networking: UnityWebRequest (real HTTP off the main thread, finished at a frame's start) and its download handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] body = new byte[0];
        internal DownloadHandler() { }
        public string text { get { return Encoding.UTF8.GetString(body); } }
        public byte[] data { get { return body; } }
        /// <summary>
        /// Frees nothing, while Unity's Dispose releases the handler's native memory.
        /// </summary>
        public void Dispose() { }

        /// <summary>Off the main thread, when the body has arrived: prepares what the handler makes of it; returns an error text or null.</summary>
        internal virtual string Receive(string url, byte[] received, bool ok) { body = received; return null; }
        /// <summary>On the main thread, as the request finishes: returns an error text or null.</summary>
        internal virtual string Complete(string url) { return null; }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>The cap on a request's time when its timeout is 0 (none), so a frame never waits forever.</summary>
        const int DefaultTimeoutSeconds = 30;
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        internal readonly string url;
        readonly string method;
        byte[] uploadBody;
        string uploadContentType;
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;

        internal UnityWebRequest(string url, string method, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandler()); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, "HEAD", null); }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, "POST", new DownloadHandler());
            request.uploadBody = formData.data;
            request.uploadContentType = formData.headers["Content-Type"];
            return request;
        }

        public DownloadHandler downloadHandler { get; set; }
        /// <summary>Seconds before the request gives up; 0 means no timeout of its own.</summary>
        public int timeout { get; set; }
        /// <summary>
        /// Stored but never read: the body is always sent whole, while setting this in Unity asks
        /// for chunked transfer encoding.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        /// <summary>
        /// Jumps from 0 to 1 only when the request finishes, while Unity's value rises with the
        /// share of the body received so far.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public ulong downloadedBytes { get; private set; }

        public string GetResponseHeader(string name)
        {
            return responseHeaders.TryGetValue(name, out string value) ? value : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; it cannot be sent again");
            operation = new UnityWebRequestAsyncOperation();
            int seconds = timeout > 0 ? timeout : DefaultTimeoutSeconds;
            DownloadHandler handler = downloadHandler;
            string cached = (handler as DownloadHandlerAssetBundle)?.CachedFile(url);
            Engine.Track(Task.Run(async () =>
            {
                Result result = cached != null ? await ReadCache(cached) : await Fetch(seconds);
                if (result.networkError == null && handler != null)
                {
                    try { result.handlerError = handler.Receive(url, result.body, result.status < 400); }
                    catch (Exception e) { result.handlerError = e.Message; }
                }
                Engine.completions.Enqueue(() => Finish(result, handler));
            }));
            return operation;
        }

        [Obsolete("Use SendWebRequest")]
        public AsyncOperation Send() { return SendWebRequest(); }

        public void Dispose() { downloadHandler?.Dispose(); }

        class Result
        {
            public long status;
            public string statusLine;
            public string networkError;
            public string handlerError;
            public byte[] body = new byte[0];
            public Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        static async Task<Result> ReadCache(string file)
        {
            try { return new Result { body = await File.ReadAllBytesAsync(file) }; }
            catch (IOException e) { return new Result { networkError = "Cannot read the cached asset bundle: " + e.Message }; }
        }

        async Task<Result> Fetch(int seconds)
        {
            var result = new Result();
            using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(seconds));
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadBody != null)
                {
                    message.Content = new ByteArrayContent(uploadBody);
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadContentType);
                }
                using HttpResponseMessage response = await client.SendAsync(message, cancel.Token);
                result.body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                result.status = (int)response.StatusCode;
                result.statusLine = "HTTP/" + response.Version.Major + "." + response.Version.Minor + " " + result.status + " " + response.ReasonPhrase;
                foreach (var header in response.Headers.Concat(response.Content.Headers))
                    result.headers[header.Key] = string.Join(", ", header.Value);
            }
            catch (OperationCanceledException) { result.networkError = "Request timeout"; }
            catch (HttpRequestException e) when (e.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound)
            {
                result.networkError = "Cannot resolve destination host";
            }
            catch (HttpRequestException) { result.networkError = "Cannot connect to destination host"; }
            catch (Exception e) { result.networkError = e.Message; }
            return result;
        }

        /// <summary>On the main thread at the start of a frame: fills the request's fields and finishes its operation.</summary>
        void Finish(Result result, DownloadHandler handler)
        {
            responseCode = result.status;
            responseHeaders = result.headers;
            downloadedBytes = (ulong)result.body.Length;
            isNetworkError = result.networkError != null;
            error = result.networkError ?? (result.status >= 400 ? result.statusLine : result.handlerError ?? handler?.Complete(url));
            isDone = true;
            operation.Finish();
        }
    }
}
