/*
 * Network helpers and the coroutine loaders used for web asset reads. ServerTools normalises
 * endpoints, classifies hosts as IPv4 or IPv6, and creates HttpWebRequest objects. Each loader's
 * Start enumerator sends a UnityWebRequest and updates byteLoaded from its progress on every
 * frame. When it finishes, it either sets error or stores the result and hands it to its request's
 * OnComplete. byteTotal comes from the request, so progress is an estimate scaled from the 0–1
 * progress value.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using pure.assetdb;
using pure.ticker;
using pure.utils.json;
using UnityEngine;
using UnityEngine.Networking;

namespace pure.net
{
    public static class ServerTools
    {
        private const string IP_REG =
            @"^(\d+\.\d+\.\d+\.\d+)(:\d+)?$";

        public const string HttpProto = "http://";

        public const string HttpsProto = "https://";

        public static bool IsIpv6(string ip, out IPAddress[] address)
        {
            if (ip.StartsWith(HttpProto))
            {
                ip = ip.Substring(HttpProto.Length);
            }

            if (ip.StartsWith(HttpsProto))
            {
                ip = ip.Substring(HttpsProto.Length);
            }

            if (ip.StartsWith("www."))
            {
                ip = ip.Substring(4);
            }

            var i = ip.IndexOf("/", StringComparison.Ordinal);
            if (i != -1)
            {
                ip = ip.Substring(0, i);
            }

            // A dotted-quad match, with or without a port, is parsed directly and never reported
            // as IPv6; the pattern must match the whole string.
            var m = Regex.Match(ip, IP_REG);
            if (m.Success)
            {
                address = new [] {IPAddress.Parse(m.Groups[1].Value)};
                return false;
            }

            address = Dns.GetHostAddresses(ip);
            return address[0].AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6;
        }

        /// <summary>
        /// Accepts a server certificate only when there are no SSL policy errors.
        /// </summary>
        private static bool check_validation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
        
        public static Uri FormatUri(string endpoint)
        {
            var temp = endpoint.Trim().ToLower();
            if (temp.StartsWith(HttpProto) || temp.StartsWith(HttpsProto))
            {
                return  new Uri(endpoint.Trim());
            }

            return new Uri(HttpProto + endpoint.Trim());
        }

        public static HttpWebRequest CreateRequest(string url)
        {
            var request = (HttpWebRequest) WebRequest.Create(url);
            if (request.RequestUri.Scheme == "https")
            {
                // This sets a process-wide ServicePointManager callback, so it affects every later
                // HTTPS request, not just this one.
                ServicePointManager.ServerCertificateValidationCallback = check_validation;
            }

            return request;
        }
    }
    
    /// <summary>
    /// Loads an asset bundle from the remote resource root. Failures are fatal, and on failure
    /// OnComplete is never called.
    /// </summary>
    public class Web_BundleLoader : ILoadRunner
    {
        private Req_AssetBundle _req;

        public Web_BundleLoader(Req_AssetBundle ab)
        {
            _req = ab;
            byteTotal = ab.source.fileSize;
        }

        public bool error { get; private set; }

        public bool fatal => true;

        public long byteLoaded { get; private set; }

        public long byteTotal { get; }

        public IEnumerator Start()
        {
            var s = _req.source;
            // The file name gets its hash as a suffix, for example ResourceRoot "r", file "ui",
            // hash "ab12" gives "r/ui.ab12".
            var url = string.Format("{0}/{1}.{2}", RemoteAssetSite.ResourceRoot, s.file, s.hashCode);
            using var www = UnityWebRequestAssetBundle.GetAssetBundle(url);
            www.SetRequestHeader("Accept-Encoding", "gzip, deflate");
            var op = www.SendWebRequest();
            while (!op.isDone)
            {
                byteLoaded = (long) (byteTotal * op.progress);
                yield return null;
            }

            if (www.result != UnityWebRequest.Result.Success)
            {
                error = true;
                Debug.LogError($"load {url} fail, err:{www.error}, result: {www.result}");
            }
            else
            {
                var ab = DownloadHandlerAssetBundle.GetContent(www);                
                _req.OnComplete(ab);
            }
        }
        
        #region IDisposable implement

        public void Dispose()
        {
        }

        #endregion
    }
    
    /// <summary>
    /// Downloads raw bytes into memory for a request and reports progress against an estimated
    /// total.
    /// </summary>
    public class Web_MemoryCacheLoader : IRemoteMemoryLoader
    {
        private Request _req;

        public bool error { get; private set; }

        public bool fatal => false;

        public long byteLoaded { get; private set; }

        public long byteTotal { get; }

        public byte[] data { get; private set; }

        public string text => Encoding.UTF8.GetString(data);

        public Web_MemoryCacheLoader(Request req)
        {
            _req = req;

            // When the request gives no positive size, 10000 is used as a nominal total, so
            // progress 0.5 shows byteLoaded 5000.
            byteTotal = (long)req.totalValue;
            if (byteTotal <= 0)
            {
                byteTotal = 10000;
            }

            byteLoaded = 0;
        }

        public IEnumerator Start()
        {
            using var www = UnityWebRequest.Get(_req.url);
            var op = www.SendWebRequest();
            while (!op.isDone)
            {
                byteLoaded = (long) (op.progress * byteTotal);
                yield return null;
            }

            // Failure is judged by a non-empty error string. On failure, data stays unset and
            // OnComplete is not called.
            if (!string.IsNullOrEmpty(www.error))
            {
                error = true;
                Debug.LogError(_req.url + " load fail, err: " + www.error);
            }
            else
            {
                data = www.downloadHandler.data;

                if (!error)
                {
                    // The loaded data is handed over only when the request implements
                    // IRemoteRequest; otherwise the caller must read data itself.
                    if (_req is IRemoteRequest remote)
                        remote.OnComplete(this);
                }
            }
        }

        #region IDisposable implement

        public void Dispose()
        {
        }

        #endregion
    }
    
    /// <summary>
    /// Downloads a URL into memory with GET, or with POST using a form or JSON body. A timestamp
    /// query is appended to each request.
    /// </summary>
    public class Web_MemoryLoader : IRemoteMemoryLoader
    {
        private Request _req;

        public bool error { get; private set; }

        public bool fatal => false;

        public long byteLoaded { get; private set; }

        public long byteTotal { get; }

        public byte[] data { get; private set; }

        public string text => Encoding.UTF8.GetString(data);
        
        #region IDisposable implement

        public void Dispose()
        {
        }

        #endregion


        public Web_MemoryLoader(Request req)
        {
            _req = req;

            byteTotal = (long)req.totalValue;
            if (byteTotal <= 0)
            {
                byteTotal = 10000;
            }

            byteLoaded = 0;
        }

        public IEnumerator Start()
        {
            using var www = create_www();
            var op = www.SendWebRequest();
            while (!op.isDone)
            {
                // Progress is clamped to 0..1, so byteLoaded never goes outside 0..byteTotal.
                var p = Math.Max(0f ,Math.Min(1f, op.progress)); 
                byteLoaded = (long) (byteTotal * p);
                yield return null;
            }

            // byteLoaded is set to the total once the request ends, whether it succeeded or
            // failed.
            byteLoaded = byteTotal;
            if (www.result != UnityWebRequest.Result.Success)
            {
                error = true;
                pure.utils.debug.GlobalLogger.Error(string.Format("WWW Error: url ={0}\r\n", _req) +
                               "Message: " + www.error);
            }
            else
            {
                error = false;
                data = www.downloadHandler.data;
                if (_req is IRemoteRequest remote)
                    remote.OnComplete(this);
                Debug.Log("load " + _req.url + " from web");
            }
        }

        private UnityWebRequest create_www()
        {
            // The timestamp query parameter makes each URL different, which keeps cached responses
            // from being reused.
            var url = string.Format("{0}?t={1}", _req.url, SystemTime.GetTimeStamp());
            if (_req.method == HttpMethod.Get)
            {
                return UnityWebRequest.Get(url);
            }

            // For a POST, the form object must match formType: a WWWForm for WWW, or a JsonNode
            // for Json. A mismatch, or any other form type, throws.
            switch (_req.formType)
            {
                case FormType.WWW:
                    if (_req.form is not WWWForm o)
                        throw new Exception(string.Format("{0} require WWWForm , now is {1}", _req.url, _req.form));
                    return UnityWebRequest.Post(url, o);
                case FormType.Json:

                    if (_req.form is not JsonNode json)
                        throw new Exception(string.Format("{0} require JsonObject , now is {1}", _req.url, _req.form));

                    var body = json.ToString();
                    // The JSON body is sent as UTF-8 bytes with a buffer download handler, so the
                    // response data can be read afterwards.
                    var request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(body)));
                    request.SetRequestHeader("Content-Type", "application/json");
                    return request;
            }

            throw new Exception(_req.url + " has no post data");
        }
    }
}
