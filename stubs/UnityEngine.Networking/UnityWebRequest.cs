// Stand-in for UnityEngine.Networking.UnityWebRequest: HTTP over HttpClient; the frame loop finishes a sent request
// before the coroutines run (so a coroutine waiting on SendWebRequest resumes in the next frame with the result).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityStub;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
        Task<HttpResponseMessage> task;
        CancellationTokenSource cancel;
        UnityWebRequestAsyncOperation operation;
        bool sent;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public ulong downloadedBytes { get { return downloadHandler != null && downloadHandler.data != null ? (ulong)downloadHandler.data.Length : 0UL; } }
        [Obsolete] public bool isNetworkError { get { return result == Result.ConnectionError; } }
        [Obsolete] public bool isHttpError { get { return result == Result.ProtocolError; } }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri.ToString(); }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(Uri uri, string method) { url = uri.ToString(); this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Get(Uri uri) { return Get(uri.ToString()); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            UploadHandlerRaw up = new UploadHandlerRaw(bodyData);
            up.contentType = "application/octet-stream";
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), up);
        }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }
        public static UnityWebRequest Post(string uri, string postData) { return PostWwwForm(uri, postData); }
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            UploadHandlerRaw up = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? ""));
            up.contentType = contentType;
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }
        public static UnityWebRequest PostWwwForm(string uri, string form)
        {
            UploadHandlerRaw up = new UploadHandlerRaw(Encoding.UTF8.GetBytes(form ?? ""));
            up.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UploadHandlerRaw up = new UploadHandlerRaw(formData.data);
            string ct;
            up.contentType = formData.headers.TryGetValue("Content-Type", out ct) ? ct : "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm f = new WWWForm();
            foreach (KeyValuePair<string, string> kv in formFields) f.AddField(kv.Key, kv.Value);
            return Post(uri, f);
        }

        public void SetRequestHeader(string name, string value)
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (sent) throw new InvalidOperationException("UnityWebRequest has already been sent. You cannot send it again.");
            sent = true;
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            try
            {
                HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null && uploadHandler.data != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data);
                    if (!string.IsNullOrEmpty(uploadHandler.contentType)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                foreach (KeyValuePair<string, string> kv in headers)
                {
                    if (msg.Headers.TryAddWithoutValidation(kv.Key, kv.Value)) continue;
                    if (msg.Content == null) msg.Content = new ByteArrayContent(new byte[0]);
                    msg.Content.Headers.Remove(kv.Key);
                    msg.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
                cancel = new CancellationTokenSource();
                task = (UnityStub.WebServer.Client ?? client).SendAsync(msg, cancel.Token);
                Engine.pendingWork.Add(new Pending(this));
            }
            catch (Exception e)
            {
                Fail(Result.ConnectionError, e.Message);
            }
            return operation;
        }

        sealed class Pending : Engine.IPendingWork
        {
            readonly UnityWebRequest r;
            public Pending(UnityWebRequest r) { this.r = r; }
            public bool Finish() { r.Wait(); return true; }
        }

        // blocks until the response is in (the frame loop calls this before the coroutines run)
        internal void Wait()
        {
            if (isDone || task == null) return;
            // A timeout of 0 or less waits 30 seconds and then fails with "Request timeout". In
            // Unity, a timeout of 0 means the request never times out.
            int seconds = timeout > 0 ? timeout : 30;
            try
            {
                if (!task.Wait(TimeSpan.FromSeconds(seconds)))
                {
                    cancel.Cancel();
                    Fail(Result.ConnectionError, "Request timeout");
                    return;
                }
                HttpResponseMessage resp = task.Result;
                responseCode = (long)resp.StatusCode;
                responseHeaders = new Dictionary<string, string>();
                foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                byte[] body = resp.Content.ReadAsByteArrayAsync().Result;
                if (downloadHandler != null) downloadHandler.Receive(body);
                if (responseCode >= 400)
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                }
                else result = Result.Success;
                Done();
            }
            catch (Exception e)
            {
                Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
                // Any failure other than a cancellation is reported with this one message; Unity
                // gives specific messages, such as one for a host name that cannot be resolved.
                Fail(Result.ConnectionError, inner is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host");
            }
        }

        void Fail(Result r, string message)
        {
            result = r;
            error = message;
            if (downloadHandler != null && !downloadHandler.complete) downloadHandler.Receive(new byte[0]);
            Done();
        }

        void Done()
        {
            isDone = true;
            if (operation != null) operation.Complete();
        }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
        }
    }
}
