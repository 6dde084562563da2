// Stand-in for the config/resource server the start downloads from (the config JSON the start's
// configURL names, and the resource site under its ResourceURL): serves the files of one folder over
// HTTP on loopback, at 127.0.0.1 and a free port. In a served .json file, $SERVER stands for the
// server's own address, so a config can point ResourceURL back at it.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StandIn
{
    public sealed class ConfigServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _root;

        // http://127.0.0.1:<port>, without a trailing slash
        public string url { get; }

        public Action<string> log;

        public ConfigServer(string root)
        {
            _root = Path.GetFullPath(root);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(url + "/");
            _listener.Start();
            Task.Run(serve);
        }

        private async Task serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                answer(ctx);
            }
        }

        private void answer(HttpListenerContext ctx)
        {
            var path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
            var file = Path.GetFullPath(Path.Combine(_root, path));
            var res = ctx.Response;
            try
            {
                if (!file.StartsWith(_root + Path.DirectorySeparatorChar) || !File.Exists(file))
                {
                    res.StatusCode = 404;
                }
                else
                {
                    var body = File.ReadAllBytes(file);
                    if (file.EndsWith(".json"))
                    {
                        body = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(body).Replace("$SERVER", url));
                        res.ContentType = "application/json; charset=utf-8";
                    }
                    res.ContentLength64 = body.Length;
                    if (ctx.Request.HttpMethod != "HEAD")
                        res.OutputStream.Write(body, 0, body.Length);
                }
                log?.Invoke($"[server] {ctx.Request.HttpMethod} /{path} {res.StatusCode}");
            }
            finally
            {
                res.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
