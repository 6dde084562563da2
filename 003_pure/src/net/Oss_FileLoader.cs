/*
 * Downloads one object from an OSS bucket to a local file on a worker thread and checks its MD5
 * against the expected hash. Set copies the target path, hash and size from a request and keeps
 * the service that holds the credentials and object name. Load then runs begin on a thread, which
 * tries download up to _retry times using a buffer from the pool. The worker writes errno, errmsg,
 * done and byteLoaded, and callers poll them from the main thread.
 */
using System;
using System.IO;
using System.Security.Cryptography;


using Aliyun.OSS;
using pure.utils.task;
using pure.utils.debug;
using pure.utils.mathTools;
using HashCode = pure.utils.mathTools.HashCode;

namespace pure.net
{
    public class Oss_FileLoader : IRemoteFileLoader
    {
        public int errno {get;private set;}
        public string errmsg {get;private set;}
        public bool done {get;private set;}

        public HashCode hash;
        public long byteLoaded;
        public long byteTotal;
        public string path;

        private bool _aborted;
        private LoadThreadPolicy _policy;
        private ProgressCallback _progress;
        private Oss_Service _oss;
        /// <summary>
        /// This is the number of download attempts, so 1 means no retry. A value of 0 or below runs
        /// no attempt, yet begin still marks the loader done with errno unchanged.
        /// </summary>
        private int _retry = 1;


        void IRemoteFileLoader.SetThreadPolicy(LoadThreadPolicy p){
            _policy = p;
        }
        void IRemoteFileLoader.SetProgress(ProgressCallback cb){
            _progress = cb;
        }
        public Oss_FileLoader Set(Req_File req, Oss_Service o)
        {
            path = req.saveFile;
            hash = req.fileHashCode;
            byteTotal = req.fileSize;
            _oss = o;
            return this;
        }

        public Oss_FileLoader Set(Req_AssetFile req, Oss_Service o)
        {
            var a = req.asset;
            // For example, filePath "ui/main" with hash "ab12" gives persistentCachePath +
            // "/ui/main.ab12", the same hash-suffixed name Req_File requires.
            path = string.Format("{0}/{1}.{2}", 
                pure.utils.fileTools.FileTools.persistentCachePath,
                a.filePath, a.hashCode);
            hash = a.hashCode;
            byteTotal = a.fileSize;
            _oss = o;

            return this;
        }

        public void RetryCount(int v){
            _retry = v;
        }

        /// <summary>
        /// Used when no download is needed, so anything polling done can stop waiting.
        /// </summary>
        public void MarkDone()
        {
            done = true;
        }

        public void Load(){
            UnityEngine.Debug.Log("using oss");
            // Pooling runs on the shared thread pool; any other policy goes through RunClean.
            if(_policy == LoadThreadPolicy.Pooling){
                pure.utils.task.ThreadSystem.Run(begin);
            } else {
                ThreadSystem.RunClean(begin);
            }
        }

        public void Abort(){
            _aborted = true;
        }

        private void begin(){
            // One pooled buffer serves every attempt and is returned to the pool only after the
            // loop.
            byte[] buffer = RemoteBufferPool.Obtain();
            for(int i = 0; i < _retry; i++){
                // Each attempt clears the error state first, so a retry's outcome is not mixed
                // with the previous attempt's.
                errmsg = string.Empty;
                errno = 0;
                done = false;
                download(buffer);

                // The loop stops on success, on Abort, or when ThreadSystem reports it is no
                // longer running. For example, with _retry 3 and two hash mismatches, callers see
                // the third attempt's errno.
                if (errno == 0 || _aborted || !pure.utils.task.ThreadSystem.isRunning){
                    break;
                }
            }
            done = true;
            // The final progress callback carries 0 bytes and true, which signals completion to
            // the callback given through SetProgress.
            _progress?.Invoke(0, true);
            RemoteBufferPool.Release(buffer);
        }

        private void download(byte[] buffer)
        {
            try {
                var folder = Path.GetDirectoryName(path);
                // A path with no directory part fails here without touching the network.
                if(string.IsNullOrEmpty(folder)){
                    errno = -1;
                    errmsg = "saveFile["+path+"] is null";
                    return;
                }
                if(!Directory.Exists(folder)){
                    Directory.CreateDirectory(folder);
                }
                // If FileRotate finds the file with the expected hash, nothing is downloaded and
                // errno stays 0.
                if(new FileRotate(path).TryRotate(hash)){
                    return;
                }
                // The count is reset so a retry reports progress from zero instead of adding to
                // the failed attempt.
                byteLoaded=0;
                string localPath = path;
                string key = _oss.objectName;
                var client = new OssClient(_oss.endpoint, _oss.accessKeyId, _oss.accessKeySecret);
                var result = client.GetObject(_oss.bucketName, key);

                // OpenOrCreate followed by SetLength(0) truncates any leftover content before the
                // new bytes are written.
                using (var fs = new FileStream(localPath, FileMode.OpenOrCreate, FileAccess.Write))
                using (var io = result.Content){
                    fs.Seek(0, SeekOrigin.Begin);
                    fs.SetLength(0);
                    var md5 = MD5.Create();
                    int bytesRead;
                    while ((bytesRead = io.Read(buffer, 0, buffer.Length)) != 0){
                        // An abort returns in mid-stream. The finally block still sets done, so
                        // pollers stop waiting.
                        if(_aborted){
                            return;
                        }
                        fs.Write(buffer, 0, bytesRead);
                        byteLoaded += bytesRead;
                        // MD5 is computed step by step over exactly the bytes written, so the
                        // digest matches the file without reading it back.
                        md5.TransformBlock(buffer, 0, bytesRead, null, 0);
                        _progress?.Invoke(bytesRead, false);
                    }
                    md5.TransformFinalBlock(buffer, 0, 0);
                    // The MD5 digest is converted to HashCode and compared with the expected hash.
                    // On a mismatch errno is -1, and begin may try again.
                    var val = (HashCode)md5.Hash;
                    if(val != hash){
                        errno = -1;
                        errmsg = string.Format("{0}.hash = {1}\r\n", localPath, val)
                            +string.Format("{0}.hash={1}", key, hash);
                        return;
                    }
                    // The stream is closed before Rotate, so the file is no longer held open by
                    // this writer when FileRotate works on it.
                    fs.Close();
                    new FileRotate(path).Rotate();
                }
            } catch (System.Exception ex){
                errno = -1;
                errmsg = ex.Message;
            } finally {
                // The finally block sets done on every path, including exceptions. begin clears it
                // before each attempt and sets it again after the loop.
                done = true;
            }
        }
    }
}
