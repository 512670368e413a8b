// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (old Send() API), DownloadHandler(Buffer/AssetBundle) and UnityWebRequestAsyncOperation: GET and form POST requests handed on to System.Net.Http on the thread pool; the result is seen on the main thread through isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        internal override bool IsDone() { return webRequest.isDone; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data { get { return m_Data; } }

        public string text
        {
            get
            {
                if (m_Data == null) return null;
                return new UTF8Encoding(false).GetString(m_Data).TrimStart('\uFEFF');
            }
        }

        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal readonly bool m_Versioned;
        internal readonly Hash128 m_Hash;

        internal DownloadHandlerAssetBundle(bool versioned, Hash128 hash)
        {
            m_Versioned = versioned;
            m_Hash = hash;
        }

        /// <summary>The bundle the request downloaded, or null when it failed.</summary>
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            if (!www.isDone || www.error != null || www.downloadHandler == null || www.downloadHandler.m_Data == null) return null;
            return new AssetBundle(www.downloadHandler.m_Data);
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false });

        private volatile bool m_Done;
        private bool m_Sent;
        private byte[] m_Body;
        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>();
        private readonly Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public long responseCode { get; private set; }
        public ulong downloadedBytes { get; private set; }

        public bool isDone { get { return m_Done; } }

        /// <summary>
        /// Only 0 until the request is done and 1 afterwards, whereas Unity reports the fraction
        /// received while a download is still running.
        /// </summary>
        public float downloadProgress { get { return m_Done ? 1f : 0f; } }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "GET");
            r.downloadHandler = new DownloadHandlerBuffer();
            return r;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "POST");
            r.downloadHandler = new DownloadHandlerBuffer();
            r.m_Body = formData.data;
            foreach (KeyValuePair<string, string> h in formData.headers) r.m_RequestHeaders[h.Key] = h.Value;
            return r;
        }

        public void SetRequestHeader(string name, string value)
        {
            m_RequestHeaders[name] = value;
        }

        /// <summary>The response header's value (several values joined by ", "), or null.</summary>
        public string GetResponseHeader(string name)
        {
            string value;
            return m_ResponseHeaders.TryGetValue(name, out value) ? value : null;
        }

        public static UnityWebRequest GetAssetBundle(string uri)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "GET");
            r.downloadHandler = new DownloadHandlerAssetBundle(false, default(Hash128));
            return r;
        }

        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "GET");
            // The crc argument is ignored, so no checksum of the downloaded bundle is checked
            // here, whereas Unity rejects a bundle whose CRC does not match a nonzero crc.
            r.downloadHandler = new DownloadHandlerAssetBundle(true, hash);
            return r;
        }

        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            op.webRequest = this;
            // Sending a request a second time returns a new operation for the same request, and
            // nothing is sent again; Unity throws an InvalidOperationException instead.
            if (m_Sent) return op;
            m_Sent = true;
            Engine.RequestStarted();
            Task.Run(Run);
            return op;
        }

        private async Task Run()
        {
            try
            {
                string rewriteError;
                string target = ServerUrl.Rewrite(url, out rewriteError);
                if (target == null)
                {
                    Fail(rewriteError);
                    return;
                }
                Uri uri = new Uri(target);
                if (uri.IsFile)
                {
                    if (!File.Exists(uri.LocalPath)) { Fail("Cannot connect to destination host"); return; }
                    Received(File.ReadAllBytes(uri.LocalPath));
                    responseCode = 200;
                    return;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (m_Body != null) request.Content = new ByteArrayContent(m_Body);
                    foreach (KeyValuePair<string, string> h in m_RequestHeaders)
                    {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
                    {
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) m_ResponseHeaders[h.Key] = string.Join(", ", h.Value);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) m_ResponseHeaders[h.Key] = string.Join(", ", h.Value);
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        responseCode = (long)response.StatusCode;
                        Received(body);
                        if (responseCode >= 400)
                        {
                            isHttpError = true;
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                        }
                        else if (downloadHandler is DownloadHandlerAssetBundle && ((DownloadHandlerAssetBundle)downloadHandler).m_Versioned)
                        {
                            Caching.MarkCached(url, ((DownloadHandlerAssetBundle)downloadHandler).m_Hash);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Fail(e is HttpRequestException || e is TaskCanceledException ? "Cannot connect to destination host" : e.Message);
            }
            finally
            {
                m_Done = true;
                Engine.RequestFinished();
            }
        }

        private void Received(byte[] body)
        {
            downloadedBytes = (ulong)body.Length;
            if (downloadHandler != null) downloadHandler.m_Data = body;
        }

        private void Fail(string message)
        {
            isNetworkError = true;
            error = message;
            responseCode = 0;
        }

        public void Dispose()
        {
            if (downloadHandler != null) downloadHandler.Dispose();
        }
    }
}
