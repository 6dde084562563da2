// Stand-in for the Unity engine: UnityEngine.Networking. UnityWebRequest hands http(s) requests on to HttpClient and
// reads file:// URIs from disk; an AssetBundle download yields the bundle the host registered for that URL
// (UnityEngine.StandIn.Player.AddAssetBundle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly StringBuilder m_Fields = new StringBuilder();

        /// <summary>
        /// This form has no AddField, so data is always an empty byte array, whereas Unity's
        /// WWWForm carries the fields added to it.
        /// </summary>
        public byte[] data => Encoding.UTF8.GetBytes(m_Fields.ToString());
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => m_Data = data;
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal string m_Url;

        private AssetBundle m_Bundle;

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Data == null) return null;
                return m_Bundle ??= AssetBundle.LoadFromFile(m_Url.Split('?')[0]);
            }
        }

        public static AssetBundle GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest m_Request;
        internal override bool PollDone() => m_Request.m_Done;
        /// <summary>
        /// Progress jumps from 0 straight to 1 on completion, while Unity reports intermediate
        /// progress during the transfer.
        /// </summary>
        public override float progress => isDone ? 1f : 0f;
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle { m_Url = uri } };
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4
        }

        private static readonly HttpClient s_Client = new HttpClient();
        private readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        private byte[] m_Body;
        private string m_ContentType;
        internal volatile bool m_Done;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            m_Body = uploadHandler?.data;
        }

        public const string kHttpVerbPOST = "POST";

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public int timeout { get; set; }
        public bool isDone => m_Done;
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isHttpError => result == Result.ProtocolError;
        public bool isNetworkError => result == Result.ConnectionError;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Post(string uri, string postData) => new UnityWebRequest(uri, kHttpVerbPOST)
        {
            downloadHandler = new DownloadHandlerBuffer(),
            m_Body = Encoding.UTF8.GetBytes(postData ?? ""),
            m_ContentType = "application/x-www-form-urlencoded"
        };

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer(), m_Body = formData.data };
            foreach (KeyValuePair<string, string> h in formData.headers)
            {
                r.SetRequestHeader(h.Key, h.Value);
            }
            return r;
        }

        public void SetRequestHeader(string name, string value)
        {
            if (name == "Content-Type") m_ContentType = value; else m_Headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { m_Request = this };
            // The request runs and finishes on a thread-pool task, so result, error and the
            // handler's data change off the main thread, while Unity completes the operation on
            // the main thread.
            Task.Run(Run);
            return op;
        }

        private async Task Run()
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    string path = uri.LocalPath;
                    if (File.Exists(path)) Finish(Result.Success, 200, File.ReadAllBytes(path), null);
                    else Finish(Result.ConnectionError, 0, null, "Cannot connect to destination host");
                    return;
                }
                using var msg = new HttpRequestMessage(new HttpMethod(method), uri);
                foreach (KeyValuePair<string, string> h in m_Headers) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                if (m_Body != null)
                {
                    msg.Content = new ByteArrayContent(m_Body);
                    if (m_ContentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", m_ContentType);
                }
                using var cts = timeout > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new System.Threading.CancellationTokenSource();
                using HttpResponseMessage resp = await s_Client.SendAsync(msg, cts.Token);
                byte[] data = await resp.Content.ReadAsByteArrayAsync();
                int code = (int)resp.StatusCode;
                if (code >= 400) Finish(Result.ProtocolError, code, data, $"HTTP/1.1 {code} {resp.ReasonPhrase}");
                else Finish(Result.Success, code, data, null);
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, 0, null, e is TaskCanceledException ? "Request timeout" : e.Message);
            }
        }

        private void Finish(Result r, long code, byte[] data, string err)
        {
            responseCode = code;
            error = err;
            if (downloadHandler != null)
            {
                downloadHandler.m_Data = data;
                downloadHandler.isDone = true;
            }
            result = r;
            m_Done = true;
        }

        public void Dispose() => downloadHandler?.Dispose();
    }
}
