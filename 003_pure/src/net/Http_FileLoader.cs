/*
 * Downloads one URL to a file path on a worker thread and checks the result against an expected
 * MD5 hash. Set fills url, path, hash and size from a request, and Load starts begin through
 * ThreadSystem. begin runs download up to _retry times. download skips work when a file with the
 * right hash is already there, streams the response into the file while hashing it, and records
 * failures in errno and errmsg rather than throwing. done is set in download's finally, so callers
 * poll done and then read errno.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using pure.assetdb;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;
using pure.utils.task;
using UnityEngine;
using D_HW = pure.utils.debug.GlobalLogger;
namespace pure.net {
    public class Http_FileLoader : IRemoteFileLoader {
        /// <summary>
        /// Default of a single attempt unless RetryCount sets another value.
        /// </summary>
        int _retry = 1;
        public string url;
        public HashCode hash;
        public long byteLoaded;
        public long byteTotal;
        public string path;

        ProgressCallback _progress;

        public int errno { get; private set; }
        public string errmsg { get; private set; }
        public bool done { get; private set; }
        public void MarkDone() {
            done = true;
        }

        void IRemoteFileLoader.RetryCount(int v) {
            _retry = v;
        }

        bool _aborted = false;
        void IRemoteFileLoader.Abort() {
            _aborted = true;
        }

        LoadThreadPolicy _policy;
        void IRemoteFileLoader.SetThreadPolicy(LoadThreadPolicy p) {
            _policy = p;
        }

        public Http_FileLoader Set(Req_File req) {
            url = req.url;
            path = req.saveFile;
            hash = req.fileHashCode;
            byteTotal = req.fileSize;
            return this;
        }
        public Http_FileLoader Set(Req_AssetFile req) {
            IFileAsset asset = req.asset;
            url = req.url;
            // Asset files are cached under the hotfix cache root as filePath plus "." plus the
            // hash code.
            path = string.Format("{0}/{1}.{2}", HotfixDll.cacheRoot, asset.filePath, asset.hashCode);
            hash = asset.hashCode;
            byteTotal = asset.fileSize;
            return this;
        }

        public void Load() {
            UnityEngine.Debug.Log("using http");
            // Pooling runs begin through ThreadSystem.Run; any other policy uses RunClean.
            if (_policy == LoadThreadPolicy.Pooling) {
                ThreadSystem.Run(begin);
            } else {
                ThreadSystem.RunClean(begin);
            }
        }

        public void SetProgress(ProgressCallback cb) { _progress = cb; }

        void begin() {
            byte[] buffer = RemoteBufferPool.Obtain();
            // A snapshot of ThreadSystem.isRunning taken before the attempts. If this changes
            // between attempts, begin returns at once, with no final progress callback.
            bool is_from_main = ThreadSystem.isRunning;

            for (int i = 0; i < _retry; ++i) {
                // Status is reset for each attempt, so errno and errmsg always describe the latest
                // attempt only.
                done = false;
                errno = 0;
                errmsg = string.Empty;

                download(buffer);

                if (errno == 0 || _aborted) break;

                if (is_from_main != ThreadSystem.isRunning) {
                    // thread policy 已经改变, 不再回调
                    return;
                }
            }

            // The completion signal is a progress call with a count of 0 and the flag true, sent
            // once after all attempts.
            _progress?.Invoke(0, true);
            RemoteBufferPool.Release(buffer);
        }

        void download(byte[] buffer) {
            HttpWebRequest http = null;
            WebResponse webRes = null;

            try {
                string dir_len = Path.GetDirectoryName(path);
                // A path with no directory part fails at once, with no network request made.
                if (string.IsNullOrEmpty(dir_len)) {
                    errno = -1;
                    errmsg = "saveFile[" + path + "] is null";
                    return;
                }

                if (!Directory.Exists(dir_len)) {
                    Directory.CreateDirectory(dir_len);
                }

                var rotate = new FileRotate(path);
                // An existing file at the path with the expected hash counts as done: errno stays 0.
                bool skip_download = rotate.TryRotate(hash);
                if (skip_download) {
                    return;
                }

                string partFile = path;

                // A size of 0 means unknown, so a HEAD request asks the server for it.
                // ContentLength can come back as -1.
                if (byteTotal == 0) {
                    byteTotal = get_filelength(url);
                }
                //如果文件完成直接返回
                byteLoaded = 0;
                if (byteTotal > 0 && byteLoaded >= byteTotal) {
                    return;
                }

                bool check_main_thread = ThreadSystem.isRunning;
                //创建下载请求
                http = ServerTools.CreateRequest(url);

                //得到下载数据流
                webRes = http.GetResponse();

                // OpenOrCreate plus the SetLength(0) below truncates any old content, so each
                // attempt rewrites the file from the start.
                using (var fileStream = new FileStream(partFile, FileMode.OpenOrCreate, FileAccess.Write)) {
                    using (var responseStream = webRes.GetResponseStream()) {
                        if (responseStream == null) {
                            errno = -1;
                            errmsg = "HttpWebRequest.GetResponseStream() Fail";
                            return;
                        }

                        //从0开始数据继续写入
                        fileStream.Seek(0, SeekOrigin.Begin);
                        fileStream.SetLength(0);

                        // The hash is computed incrementally over each chunk as it is written, so
                        // the file is never read back.
                        var md5 = MD5.Create();

                        int count;
                        while ((count = responseStream.Read(buffer, 0, buffer.Length)) != 0) {
                            // The abort check runs after a chunk is read and before it is written,
                            // so that chunk is discarded.
                            if (_aborted) {
                                errno = -1;
                                errmsg = "Aborted";
                                break;
                            }

                            fileStream.Write(buffer, 0, count);
                            md5.TransformBlock(buffer, 0, count, null, 0);

                            byteLoaded += count;
                            _progress?.Invoke(count, false);

                            // A change in the thread system ends the download without computing
                            // the hash, and the attempt is marked as failed.
                            if (check_main_thread != ThreadSystem.isRunning) {
                                errno = -1;
                                errmsg = "Thread system changed";
                                return;
                            }
                        }
                        // The empty final block completes the MD5. The 16-byte digest is converted
                        // to HashCode for comparison.
                        md5.TransformFinalBlock(buffer, 0, 0);
                        var md5_value = (HashCode)md5.Hash;
                        md5.Clear();

                        responseStream.Close();

                        // On a mismatch, the downloaded file stays at the path with errno set to
                        // -1. The next attempt overwrites it.
                        if (md5_value != hash) {
                            errno = -1;
                            errmsg = string.Format("src:{0}.hash={1}\r\n:dst:{2}.hash={3}", url, hash, partFile, md5_value);
                        } else {
                            fileStream.Close();
                            rotate.Rotate();
                        }
                    }
                }
            } catch (Exception e) {
                //writer error

                errno = -1;
                errmsg = "File Aysn Error: url=" + url + "\r\n" +
                    string.Format("totalLength={0}\r\n", byteLoaded) +
                    string.Format("message={0}", e);
            } finally {
                // done is set here on every exit path, including early returns and exceptions, so
                // a poller never waits forever.
                if (http != null)
                    http.Abort();
                if (webRes != null)
                    webRes.Close();
                done = true;
            }
        }

        //Head返回文件长度
        static long get_filelength(string url) {
            HttpWebRequest http = null;
            WebResponse webRes = null;
            try {
                http = ServerTools.CreateRequest(url);
                http.Method = "HEAD";
                webRes = http.GetResponse();
                return webRes.ContentLength;
            } finally {
                if (http != null)
                    http.Abort();
                if (webRes != null)
                    webRes.Close();
            }
        }
    }
}
