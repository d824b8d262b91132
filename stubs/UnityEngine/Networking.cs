// Stand-in for the Unity engine (UnityEngine.Networking, and UnityEngine's WWW/WWWForm): real HTTP
// through HttpClient; a request's completion is observed by the frame loop at the start of a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError,
        }

        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false })
        {
            Timeout = Timeout.InfiniteTimeSpan,
        };

        /// <summary>Sent and not yet seen finished by the frame loop.</summary>
        internal static readonly List<Task> inFlight = new List<Task>();

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders;
        CancellationTokenSource cancel;
        bool timedOut;

        public UnityWebRequest() : this(null, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url) : this(url, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbDELETE);
        }

        /// <summary>The data goes as an url-encoded form body.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (var header in formData.headers)
            {
                request.SetRequestHeader(header.Key, header.Value);
            }
            return request;
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        }

        public string url { get; set; }
        public string method { get; set; }

        /// <summary>Seconds; 0 waits for ever.</summary>
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public bool isNetworkError
        {
            get { return result == Result.ConnectionError; }
        }

        public bool isHttpError
        {
            get { return result == Result.ProtocolError; }
        }

        public void SetRequestHeader(string name, string value)
        {
            requestHeaders[name] = value;
        }

        public string GetResponseHeader(string name)
        {
            return responseHeaders?.FirstOrDefault(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return responseHeaders;
        }

        [Obsolete("Use SendWebRequest.")]
        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        /// <summary>
        /// Unlike Unity, which throws InvalidOperationException when a request that was already
        /// sent is sent again, this stub starts a second exchange and adds it to the in-flight
        /// list.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            cancel = new CancellationTokenSource();
            if (timeout > 0)
            {
                cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            }
            var message = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                if (uploadHandler.contentType != null)
                {
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType);
                }
            }
            foreach (var header in requestHeaders)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            var token = cancel.Token;
            var exchange = Exchange(message, token);
            inFlight.Add(exchange);
            return new UnityWebRequestAsyncOperation(this, operation =>
            {
                if (!isDone && !exchange.IsCompleted)
                {
                    return false;
                }
                inFlight.Remove(exchange);
                if (!isDone)
                {
                    Finish(exchange);
                }
                return true;
            });
        }

        async Task<(HttpResponseMessage, byte[])> Exchange(HttpRequestMessage message, CancellationToken token)
        {
            try
            {
                var response = await client.SendAsync(message, token).ConfigureAwait(false);
                var body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                return (response, body);
            }
            catch (OperationCanceledException) when (!isDone)
            {
                timedOut = true;
                throw;
            }
        }

        void Finish(Task<(HttpResponseMessage response, byte[] body)> exchange)
        {
            isDone = true;
            if (exchange.IsFaulted || exchange.IsCanceled)
            {
                result = Result.ConnectionError;
                error = timedOut ? "Request timeout" : "Cannot connect to destination host";
                if (exchange.Exception != null)
                {
                    Debug.LogWarning("UnityWebRequest " + method + " " + url + ": " + exchange.Exception.GetBaseException().Message);
                }
                return;
            }
            var (response, body) = exchange.Result;
            responseCode = (long)response.StatusCode;
            responseHeaders = response.Headers.Concat(response.Content.Headers)
                .GroupBy(h => h.Key)
                .ToDictionary(g => g.Key, g => string.Join(", ", g.SelectMany(h => h.Value)));
            downloadHandler?.Receive(body);
            if (responseCode >= 400)
            {
                result = Result.ProtocolError;
                error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            else
            {
                result = Result.Success;
            }
        }

        public void Abort()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            result = Result.ConnectionError;
            error = "Request aborted";
            cancel?.Cancel();
        }

        /// <summary>
        /// Only the cancellation source is released here. Unity's Dispose also disposes the
        /// request's download and upload handlers by default, because
        /// disposeDownloadHandlerOnDispose and disposeUploadHandlerOnDispose start out true.
        /// </summary>
        public void Dispose()
        {
            cancel?.Dispose();
            cancel = null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request, Func<AsyncOperation, bool> advance) : base(advance)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        byte[] received;

        public bool isDone
        {
            get { return received != null; }
        }

        public byte[] data
        {
            get { return received; }
        }

        /// <summary>
        /// This stub always decodes the text as UTF-8. Unity takes the encoding from the charset in
        /// the response's Content-Type and falls back to UTF-8 only when there is none.
        /// </summary>
        public string text
        {
            get { return received == null ? null : Encoding.UTF8.GetString(received); }
        }

        internal void Receive(byte[] body)
        {
            received = body;
        }

        /// <summary>
        /// This stub's Dispose does nothing, so the received bytes stay readable afterwards.
        /// Unity's handler frees its native buffer when disposed.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }

        /// <summary>
        /// This stub's Dispose does nothing, whereas Unity's upload handler frees its native data
        /// buffer here.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>A GET (or a POST with data) started at once; yield it to wait for the answer.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public WWW(string url, WWWForm form)
        {
            request = UnityWebRequest.Post(url, form);
            request.SendWebRequest();
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST,
                new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            foreach (var header in headers)
            {
                request.SetRequestHeader(header.Key, header.Value);
            }
            request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !request.isDone; }
        }

        public string url
        {
            get { return request.url; }
        }

        public bool isDone
        {
            get { return request.isDone; }
        }

        public string error
        {
            get { return request.error; }
        }

        public string text
        {
            get { return request.downloadHandler.text ?? ""; }
        }

        public byte[] bytes
        {
            get { return request.downloadHandler.data ?? new byte[0]; }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return request.GetResponseHeaders() ?? new Dictionary<string, string>(); }
        }

        /// <summary>Nothing is drawn here: a blank texture of the image's size (8x8 when it is no PNG or JPEG).</summary>
        public Texture2D texture
        {
            get
            {
                var (width, height) = ImageSize(bytes);
                return new Texture2D(width, height) { name = url };
            }
        }

        public Texture2D textureNonReadable
        {
            get { return texture; }
        }

        static (int, int) ImageSize(byte[] data)
        {
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                return (BigEndian(data, 16, 4), BigEndian(data, 20, 4));
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                // The first start-of-frame segment holds height then width.
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
                {
                    int marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        return (BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2));
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return (8, 8);
        }

        static int BigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }

    /// <summary>Fields sent as an url-encoded form.</summary>
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
