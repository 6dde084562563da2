/*
 * Downloads one OSS object fully into memory on a pool thread while a coroutine waits for it.
 * Start yields a frame, starts download, then polls the private _done flag each frame. It passes
 * itself to the request's OnComplete only when no error was recorded, and the request then reads
 * data or text. Dispose sets a cancel flag that the read loop checks between chunks.
 */
using System;
using System.IO;
using System.Text;
using Aliyun.OSS;
using pure.utils.debug;
using pure.utils.task;


namespace pure.net
{
    public class Oss_MemoryLoader : IRemoteMemoryLoader
    {
        public bool error{get;private set;}
        public bool fatal => false;
        /// <summary>
        /// The constructor fixes these at 0 and 1, and nothing changes them, so this loader reports
        /// no byte progress.
        /// </summary>
        public long byteLoaded {get;}
        public long byteTotal {get;}
        public byte[] data{ get; private set;}
        public string text{
            get{
                // Decodes the whole buffer as UTF-8 and requires data to be non-null. An empty
                // array gives an empty string.
                if(data.Length > 0){
                    return Encoding.UTF8.GetString(data, 0, data.Length);
                }
                return string.Empty;
            }
        }

        public Oss_MemoryLoader(Request req, Oss_Service oss){
            _request = req;
            _obj = oss;
            byteTotal = 1;
            byteLoaded = 0;
        }

        public System.Collections.IEnumerator Start()
        {
            yield return null;
            pure.utils.task.ThreadSystem.Run(download);
            while(!_done){
                yield return null;
            }
            // Completion goes through IRemoteRequest, so a request that does not implement it gets
            // no callback.
            if(! error){
                (_request as IRemoteRequest)?.OnComplete(this);
            }
        }

        private void download(){
            try {
                string secrectKey = _obj.accessKeySecret;
                string bucket = _obj.bucketName;
                var client = new OssClient(_obj.endpoint, _obj.accessKeyId, secrectKey);
                var result = client.GetObject(bucket, _obj.objectName);

                using(var ms= new MemoryStream()){
                    using (var io = result.Content){
                        // The object is read in chunks of 4096 bytes into a MemoryStream, whose
                        // final length gives the exact array size.
                        const int bufSize = 1024*4;
                        byte[] buf = new byte[bufSize];

                        int bytesRead;
                        while((bytesRead = io.Read(buf, 0, bufSize))!=0){
                            // The finally block still sets _done after a cancel, so Start stops
                            // polling.
                            if (_cancel){
                                return;
                            }
                            ms.Write(buf, 0, bytesRead);
                        }
                        data = new byte[ms.Length];
                        ms.Seek(0, SeekOrigin.Begin);
                        int len = ms.Read(data, 0, data.Length);
                        // The stream was rewound to 0, so one Read is expected to fill the array,
                        // and a short count is turned into an exception.
                        if(len != ms.Length){
                            throw new Exception(string.Format("mem want:{0}, get:{1}",ms.Length, len));
                        }
                        ms.Dispose();
                    }
                }
            } catch (Exception ex) {
                // Any exception from the client or the copy is logged and recorded in error
                // instead of escaping the pool thread.
                GlobalLogger.Error(ex.Message);
                error = true;
            } finally {
                _done = true;
            }
        }

        private bool _cancel;
        private bool _done;
        private readonly Request _request;
        private readonly Oss_Service _obj;

        void IDisposable.Dispose()
        {
            _cancel = true;
        }
    }

}
