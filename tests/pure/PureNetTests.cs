/*
 * Starts an HTTP server on a free loopback port that answers a few fixed paths, then runs the
 * library's request loaders against it. The constructor starts the listener and a background
 * thread running Serve. Most tests go through Fetch, which queues a request on the AssetDB loader
 * and then pumps frames and coroutines until the request finishes or ten seconds pass.
 * RemoteAssetSite holds static configuration, so each test that depends on it calls
 * ParseConfigInfo first. Dispose stops the listener, which ends the Serve loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using pure.assetdb;
using pure.net;
using pure.utils.json;
using pure.utils.task;
using Xunit;
using HashCode = pure.utils.mathTools.HashCode;

namespace tests.pure
{
    /// <summary>
    /// Shares the xUnit collection with the other pure test classes, so none of them runs in
    /// parallel with these while static loader and site state is in use.
    /// </summary>
    [Collection("pure")]
    public class PureNetTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own listener and port.
        /// </summary>
        private readonly HttpListener _http = new HttpListener();
        private readonly string _root;
        private const string HotBody = "hot update bytes";
        /// <summary>
        /// The hash's text form is part of a served path, so only a download URL built from this
        /// exact hash gets HotBody back.
        /// </summary>
        private static readonly HashCode HotHash = (HashCode)MD5.HashData(Encoding.UTF8.GetBytes(HotBody));

        public PureNetTests()
        {
            // Binding to port 0 lets the OS pick a free port; the probe is stopped so the
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _root = $"http://localhost:{port}";
            // HttpListener prefixes must end in "/", and this one covers every path under the
            // root.
            _http.Prefixes.Add(_root + "/");
            _http.Start();
            // A background thread does not keep the test process alive after the tests end.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        // Serves /cfg.json, /bucket/win64/res/obj.json, /site/win64/res/hot/data.bytes.{HotHash}, /chunked.json (sent
        // chunked, without a length) and /echo (the posted content type and JSON body); anything else is 404.
        private void Serve()
        {
            while (_http.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose stops the listener, and returning here ends the
                // thread.
                try { ctx = _http.GetContext(); } catch { return; }
                var path = ctx.Request.Url.AbsolutePath;
                // The request body is inserted into the /echo reply unquoted, so only a JSON body
                // gives valid JSON; for example, posting {"a":"b c"} as application/json returns
                // {"type":"application/json","body":{"a":"b c"}}.
                var posted = new System.IO.StreamReader(ctx.Request.InputStream).ReadToEnd();
                var body = path == "/echo" ? "{\"type\":\"" + ctx.Request.ContentType + "\",\"body\":" + posted + "}" : path == "/cfg.json" ? "{\"k\":\"v\",\"n\":3}" : path == "/bucket/win64/res/obj.json" ? "{\"from\":\"oss\"}" : path == "/site/win64/res/hot/data.bytes." + HotHash ? HotBody : path == "/chunked.json" ? "{\"k\":\"c\"}" : null;
                ctx.Response.StatusCode = body == null ? 404 : 200;
                // A 404 reply still carries the text "missing" as its body.
                var bytes = Encoding.UTF8.GetBytes(body ?? "missing");
                // Only /chunked.json is sent without a Content-Length, so the loader has to read
                // it to the end of the stream.
                if (path == "/chunked.json") ctx.Response.SendChunked = true; else ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            _http.Stop();
            _http.Close();
        }

        static Req_Json Fetch(Req_Json req, Action<Req_Json> done)
        {
            // The callback runs when the request completes.
            AssetDB.loader.Load<JsonNode, Req_Json>(req, r => done(r), true);
            var until = DateTime.UtcNow.AddSeconds(10);
            // Each pass advances one player frame by 0.1 s, steps the coroutines and sleeps so the
            // server thread can answer; a request that never finishes returns after ten seconds
            // with isDone still false.
            while (!req.isDone && DateTime.UtcNow < until)
            {
                UnityEngine.StandIn.Player.RunFrame(0.1f);
                CoroutineTask.Update();
                Thread.Sleep(5);
            }
            return req;
        }

        // The download queue completes a Req_Json from an HTTP server, and reports a 404
        [Fact]
        public void LoadQueue_CompletesReqJsonFromHttp()
        {
            JsonNode got = null;
            var req = Fetch(new Req_Json { url = _root + "/cfg.json", method = HttpMethod.Get }, r => got = r.asset);
            Assert.True(req.isDone);
            Assert.False(req.error);
            Assert.Equal("v", (string)got["k"]);
            Assert.Equal(3, (int)got["n"]);

            // A 404 still completes the request, but with error set.
            var missing = Fetch(new Req_Json { url = _root + "/none.json", method = HttpMethod.Get }, r => { });
            Assert.True(missing.isDone);
            Assert.True(missing.error);
        }

        // A reply sent without a content length (chunked) completes the Req_Json too
        [Fact]
        public void LoadQueue_CompletesReqJsonSentWithoutLength()
        {
            JsonNode got = null;
            var req = Fetch(new Req_Json { url = _root + "/chunked.json", method = HttpMethod.Get }, r => got = r.asset);
            Assert.False(req.error);
            Assert.Equal("c", (string)got["k"]);
        }

        // A web loader's JSON form is posted as JSON
        [Fact]
        public void WebLoader_PostsJsonFormAsJson()
        {
            var req = new Req_Json { url = _root + "/echo", method = HttpMethod.Post, formType = FormType.Json, form = Json.Parse("{\"a\":\"b c\"}") };
            // The loader's enumerator is stepped directly without the frame loop, and MoveNext
            // returns false once the post finishes.
            var run = new Web_MemoryLoader(req).Start();
            var until = DateTime.UtcNow.AddSeconds(10);
            while (run.MoveNext() && DateTime.UtcNow < until) Thread.Sleep(5);
            Assert.True(req.isDone);
            Assert.Equal("application/json", (string)req.asset["type"]);
            Assert.Equal("b c", (string)req.asset["body"]["a"]);
        }

        // A hot-update file download is checked against its asset's hash and accepted at the first try;
        // a broken file left at the save path is downloaded again, not taken as done
        [Fact]
        public void ReqFile_DownloadCheckedAgainstAssetHash()
        {
            // Here the resource root becomes _root/site/win64/res, so the asset's URL is the
            // served path ending in "." plus HotHash.
            RemoteAssetSite.ParseConfigInfo(Json.Parse("{\"ResourceURL\":\"" + _root + "/site\"}"));
            var asset = new Asset_Tree { file = "hot/data.bytes", fileSize = HotBody.Length, hashCode = HotHash };
            var req = new Req_File(asset);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(req.saveFile));
            // Leaves a 6-character file at the save path where 16 characters are expected, so
            // neither its size nor its hash matches the asset.
            System.IO.File.WriteAllText(req.saveFile, "hot up");
            var loader = req.DirectLoader();
            var done = false;
            // The |= keeps done true once any progress report has marked the end.
            loader.SetProgress((n, end) => done |= end);
            loader.Load();
            // Waits at most about 5 seconds, in steps of 5 ms.
            for (var i = 0; i < 1000 && !done; i++) Thread.Sleep(5);
            Assert.Equal(0, loader.errno);
            Assert.Equal(HotBody, System.IO.File.ReadAllText(req.saveFile));
        }

        // The remote site config sets the roots and the OSS storage, which then serves requests
        [Fact]
        public void RemoteSite_ConfigSetsRootsAndOssStorage()
        {
            // The trailing slash in ResourceURL is dropped, as the SiteRoot check shows, and
            // "TRUE" for HotAsset turns hot loading on.
            RemoteAssetSite.ParseConfigInfo(Json.Parse(
                "{\"ResourceURL\":\"" + _root + "/site/\",\"HotAsset\":\"TRUE\",\"oss\":{\"endpoint\":\"" + _root +
                "\",\"bucketName\":\"bucket\",\"accessKeyId\":\"id\",\"accessKeySecret\":\"secret\",\"byUrl\":0}}"));
            Assert.Equal(_root + "/site", RemoteAssetSite.SiteRoot);
            Assert.Equal(_root + "/site/win64/res", RemoteAssetSite.ResourceRoot);
            Assert.True(AssetUtils.isHotloadSupported);
            // A setting without accessKeyId gives null, while byUrl set to 1 alone gives a
            // setting.
            Assert.Null(Oss_Setting.TryParse(Json.Parse("{\"bucketName\":\"b\",\"endpoint\":\"e\",\"accessKeySecret\":\"s\",\"byUrl\":0}")));
            Assert.NotNull(Oss_Setting.TryParse(Json.Parse("{\"byUrl\":1}")));

            var storage = RemoteAssetSite.GetStorage();
            Assert.IsType<Oss_Service>(storage);
            // The url is not used: with OSS storage set, the request goes to the endpoint at the
            // path of the bucket and the object name, /bucket/win64/res/obj.json.
            var req = new Req_Json { url = "unused", method = HttpMethod.Get, storage = storage };
            storage.SetName(RemoteAssetSite.ObjectName("obj.json"));
            JsonNode got = null;
            Fetch(req, r => got = r.asset);
            Assert.False(req.error);
            Assert.Equal("oss", (string)got["from"]);
        }
    }
}
