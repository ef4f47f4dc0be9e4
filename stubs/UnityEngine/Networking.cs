// Plain headless stand-in for Unity's API: UnityWebRequest and WWWForm doing real HTTP with System.Net.Http.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> m_Fields = new List<(string, byte[], string, string)>();
        byte[] m_Data;
        string m_ContentType;

        public void AddField(string fieldName, string value) { m_Fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); m_Data = null; }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Fields.Add((fieldName, contents ?? Array.Empty<byte>(), fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
            m_Data = null;
        }

        // Like Unity: multipart/form-data when a file is attached, otherwise application/x-www-form-urlencoded.
        void Build()
        {
            if (m_Data != null) return;
            HttpContent content;
            if (m_Fields.Any(f => f.fileName != null))
            {
                var multi = new MultipartFormDataContent();
                foreach (var f in m_Fields)
                {
                    var part = new ByteArrayContent(f.data);
                    if (f.fileName != null)
                    {
                        part.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mime);
                        multi.Add(part, f.name, f.fileName);
                    }
                    else multi.Add(part, f.name);
                }
                content = multi;
            }
            else
            {
                content = new ByteArrayContent(Encoding.UTF8.GetBytes(string.Join("&",
                    m_Fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data))))));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            m_Data = content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            m_ContentType = content.Headers.ContentType.ToString();
        }
        public byte[] data { get { Build(); return m_Data; } }
        public Dictionary<string, string> headers { get { Build(); return new Dictionary<string, string> { ["Content-Type"] = m_ContentType }; } }
    }
}

namespace UnityEngine.Networking
{
    public partial class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
        /// <summary>
        /// Dispose does nothing here, so data stays readable afterwards; Unity's handlers release
        /// their native memory when disposed.
        /// </summary>
        public void Dispose() { }
    }
    public partial class DownloadHandlerBuffer : DownloadHandler { }

    public partial class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string contentType { get; set; }
        public float progress { get; internal set; }
        public void Dispose() { }
    }
    public partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Func<float> m_ProgressSource;
        public float progress => isDone ? 1f : m_ProgressSource?.Invoke() ?? 0f;
    }

    // The request runs on the thread pool; isDone takes effect at the start of the next EngineLoop.Tick.
    public partial class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unity's UnityWebRequest.Result also has DataProcessingError, which this stub lacks, so
        /// no request here ever ends with that value.
        /// </summary>
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        /// <summary>
        /// Redirects are followed up to SocketsHttpHandler's own default cap of 50 for every
        /// request, and there is no per-request setting; Unity's UnityWebRequest has a
        /// redirectLimit property that defaults to 32.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation m_Op;
        volatile bool m_Done;
        long m_Expected = -1, m_Received;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isDone => m_Done;
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref m_Received);
        public float downloadProgress
        {
            get
            {
                if (m_Done) return 1f;
                long exp = Interlocked.Read(ref m_Expected);
                return exp > 0 ? Math.Min(1f, (float)Interlocked.Read(ref m_Received) / exp) : 0f;
            }
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var up = new UploadHandlerRaw(formData.data) { contentType = formData.headers["Content-Type"] };
            return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), up);
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            if (formFields != null) foreach (var kv in formFields) form.AddField(kv.Key, kv.Value);
            return Post(uri, form);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Op != null) throw new InvalidOperationException("UnityWebRequest has already been sent.");
            m_Op = new UnityWebRequestAsyncOperation();
            m_Op.m_ProgressSource = () => uploadHandler != null && uploadHandler.progress < 1 ? uploadHandler.progress * 0.5f : 0.5f + downloadProgress * 0.5f;
            Task.Run(Run);
            return m_Op;
        }

        async Task Run()
        {
            try
            {
                using var req = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.m_Data != null)
                {
                    req.Content = new ByteArrayContent(uploadHandler.m_Data);
                    if (!string.IsNullOrEmpty(uploadHandler.contentType))
                        req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType);
                }
                using HttpResponseMessage resp = await s_Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token);
                if (uploadHandler != null) uploadHandler.progress = 1f;
                long responseCode = (long)resp.StatusCode;
                Interlocked.Exchange(ref m_Expected, resp.Content.Headers.ContentLength ?? -1);
                using var body = new MemoryStream();
                using (Stream s = await resp.Content.ReadAsStreamAsync(m_Cancel.Token))
                {
                    var buf = new byte[16384];
                    int n;
                    while ((n = await s.ReadAsync(buf, 0, buf.Length, m_Cancel.Token)) > 0)
                    {
                        body.Write(buf, 0, n);
                        Interlocked.Add(ref m_Received, n);
                    }
                }
                if (downloadHandler != null) downloadHandler.m_Data = body.ToArray();
                if (responseCode >= 400)
                {
                    error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                    result = Result.ProtocolError;
                }
                else result = Result.Success;
            }
            catch (OperationCanceledException)
            {
                error = "Request aborted";
                result = Result.ConnectionError;
            }
            catch (Exception e)
            {
                error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
                result = Result.ConnectionError;
            }
            // As in Unity, a request finishes between frames: the request's and the operation's isDone flip together.
            EngineLoop.Post(() => { m_Done = true; m_Op.Finish(); });
        }

        bool m_Disposed;
        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            if (!m_Done) m_Cancel.Cancel();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }
    }
}
