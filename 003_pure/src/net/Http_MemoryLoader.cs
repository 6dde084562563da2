/*
 * Downloads a whole HTTP response into memory. Start waits one frame, then runs download on a
 * ThreadSystem worker and polls _done each frame. After a successful download it passes itself to
 * the request's OnComplete when the request implements IRemoteRequest. download sends a GET or a
 * POST with a form body and reads the response into data, while tracking bytes for progress. Any
 * exception sets error, which the LoadUnit reads to decide on a retry. text decodes data using the
 * charset in the response content type, or UTF-8 when there is none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using pure.database;
using pure.utils.json;
using pure.utils.task;
using S = pure.utils.debug.GlobalLogger;

namespace pure.net {
    /// <summary>
    /// Mem. Load All 
    /// </summary>
    public class Http_MemoryLoader : IRemoteMemoryLoader, ILoadRunner {
        readonly Request _request;

        /// <summary>
        /// Set by Dispose and checked before each read, so disposing the runner stops the worker's
        /// read loop.
        /// </summary>
        bool _cancel;
        bool _done;

        public bool error { get; private set; }
        public bool fatal { get { return false; } }//mem loader normal not fatal, request has progress dailog
        public long byteLoaded { get; private set; }
        public long byteTotal { get; private set; }

        public byte[] data { get; private set; }
        string _contentType;

        public string text {
            get {
                // An empty body gives an empty string without choosing an encoding.
                if (data.Length == 0) {
                    return string.Empty;
                }
                return get_encoder().GetString(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Parses the charset from the content type. For example, text/html; charset="utf-8"; q=1
        /// becomes utf-8 after trimming quotes and cutting at the semicolon. An unknown name logs a
        /// warning and falls back to UTF-8.
        /// </summary>
        Encoding get_encoder() {
            if (!string.IsNullOrEmpty(_contentType)) {
                int chaset = _contentType.IndexOf("charset", StringComparison.OrdinalIgnoreCase);
                if (chaset > -1) {
                    int eqIndex = _contentType.IndexOf('=', chaset);
                    if (eqIndex > -1) {
                        string charset = _contentType.Substring(eqIndex + 1).Trim().Trim('\'', '"').Trim();
                        int endIndex = charset.IndexOf(';');
                        if (endIndex > -1) charset = charset.Substring(0, endIndex);
                        try {
                            return Encoding.GetEncoding(charset);
                        } catch (ArgumentException e) {
                            S.Warn("Unsupported encoding '" + charset + "': " + e.Message);
                        } catch (NotSupportedException e) {
                            S.Warn("Unsupported encoding '" + charset + "': " + e.Message);
                        }
                    }
                }
            }
            return Encoding.UTF8;
        }


        public Http_MemoryLoader(Request req) {
            _request = req;
            // A total of 1 until the response length is known, so early progress reads as 0 of 1
            // rather than a division by zero.
            byteTotal = 1;
        }

        public IEnumerator Start() {
            yield return null;

            ThreadSystem.Run(download);
            while (!_done)
                yield return null;

            // A failure calls nothing on the request here; the error flag is left for the caller
            // to handle.
            if (!error) {
                (_request as IRemoteRequest)?.OnComplete(this);
            }
        }

        void download() {
            string url = _request.url;
            try {
                var http = ServerTools.CreateRequest(url);
                http.Credentials = CredentialCache.DefaultCredentials;
                http.ContentType = "text/plain";

                post(http);
                response(http);
            } catch (Exception e) {
                error = true;
                S.Error(string.Format("[ERROR] [{0}] , {1}", url, e));
            } finally {
                _done = true;
            }
        }

        void post(WebRequest http) {
            // GET sends no body. Every other method is sent as POST with the buffer from
            // get_post_buffer.
            if (_request.method == HttpMethod.Get) {
                http.Method = "GET";
                return;
            }

            http.Method = "POST";
            byte[] postdataByte = get_post_buffer(http);
            using (Stream reqStream = http.GetRequestStream()) {
                reqStream.Write(postdataByte, 0, postdataByte.Length);
            }
        }

        /// <summary>
        /// A form that is null or not a JsonNode gives an empty body, and the content type stays
        /// text/plain. A Json form type sends the serialized node. Otherwise pairs are URL-encoded:
        /// a = "1 2" and b = "x" become a=1%202&amp;b=x.
        /// </summary>
        byte[] get_post_buffer(WebRequest web) {
            var form = _request.form as JsonNode;
            if (form == null) {
                return ZeroBuffer<byte>.Buffer;
            }

            const string JSON = "application/json";
            const string FORM = "application/x-www-form-urlencoded";
            string mime = _request.formType == FormType.Json ? JSON : FORM;
            web.ContentType = mime;
            if (_request.formType == FormType.Json) {
                return Encoding.UTF8.GetBytes(form.ToString());
            }

            var builder = new StringBuilder();
            bool needSeparator = false;
            foreach (var p in form) {
                if (needSeparator) {
                    builder.Append("&");
                }
                needSeparator = true;

                string pvalue = (string)p.Value;
                builder.AppendFormat("{0}={1}", Uri.EscapeDataString(p.Key ?? string.Empty), Uri.EscapeDataString(pvalue ?? string.Empty));
            }

            string postdata = builder.ToString();
            return Encoding.UTF8.GetBytes(postdata);
        }

        void response(WebRequest http) {
            using (var responseRes = (HttpWebResponse)http.GetResponse()) {
                using (var responseStream = responseRes.GetResponseStream()) {
                    if (responseStream == null) {
                        throw new Exception("Respsonce Stream is null");
                    }

                    // ContentLength is -1 when the server sends no length, so the stream is read
                    // to its end and the total is taken from the bytes read.
                    byteTotal = responseRes.ContentLength;
                    bool lengthKnown = byteTotal >= 0;
                    _contentType = responseRes.ContentType;

                    byteLoaded = 0;

                    const int RecommendedBufferSize = 4096;
                    byte[] buffer = new byte[RecommendedBufferSize];

                    var W = Stopwatch.StartNew();
                    var vs = new MemoryStream();
                    // With a known length the loop stops at byteTotal. Otherwise it reads until
                    // the stream returns 0.
                    while (!lengthKnown || byteLoaded < byteTotal) {
                        // Cancelling returns with data unset and error still false; _done is still
                        // set by the finally in download.
                        if (_cancel) {
                            return;
                        }

                        int n = responseStream.Read(buffer, 0, buffer.Length);
                        if (n == 0) {
                            break;
                        }
                        byteLoaded += n;
                        vs.Write(buffer, 0, n);

                        // The stopwatch restarts after every chunk, so this fires only when a
                        // single read-and-write pass takes over 5 seconds, not the whole download.
                        if (W.ElapsedMilliseconds > 5000) {
                            throw new Exception("timeout");
                        }

                        W.Reset();
                        W.Start();
                    }
                    if (!lengthKnown) {
                        byteTotal = byteLoaded;
                    }
                    // A short body with a declared length fails the whole download.
                    if (byteLoaded != byteTotal) {
                        throw new Exception(string.Format("want:{0}, got:{1}", byteTotal, byteLoaded));
                    }

                    vs.Seek(0, SeekOrigin.Begin);
                    data = new byte[vs.Length];
                    if (vs.Read(data, 0, data.Length) != byteTotal) {
                        throw new Exception(string.Format("mem want:{0}, got:{1}", byteTotal, byteLoaded));
                    }

                    vs.Dispose();
                }
                responseRes.Close();
            }
        }

        void IDisposable.Dispose() {
            _cancel = true;
        }
    }
}
