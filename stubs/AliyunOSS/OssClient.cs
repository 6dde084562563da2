// Stand-in for the Aliyun OSS SDK's object download (Aliyun.OSS.OssClient.GetObject): a plain HTTP
// GET of {endpoint}/{bucket}/{key}, without request signing, so that the code's OSS loaders run
// against any HTTP server that serves the files under that path (in tests, one on loopback).
using System;
using System.IO;
using System.Net.Http;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private static readonly HttpClient s_http = new HttpClient();

        private readonly string _endpoint;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            if (string.IsNullOrEmpty(endpoint))
                throw new ArgumentException("endpoint is empty", nameof(endpoint));
            _endpoint = endpoint.Contains("://") ? endpoint.TrimEnd('/') : "http://" + endpoint.TrimEnd('/');
        }

        public OssObject GetObject(string bucketName, string key)
        {
            var url = $"{_endpoint}/{bucketName}/{key.TrimStart('/')}";
            var response = s_http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
            {
                var code = (int)response.StatusCode;
                response.Dispose();
                throw new OssException($"GetObject {url} failed: {code}");
            }

            return new OssObject(bucketName, key, response.Content.ReadAsStream());
        }
    }

    public class OssObject : IDisposable
    {
        public string BucketName { get; }
        public string Key { get; }
        public Stream Content { get; }

        internal OssObject(string bucket, string key, Stream content)
        {
            BucketName = bucket;
            Key = key;
            Content = content;
        }

        public void Dispose()
        {
            Content.Dispose();
        }
    }

    public class OssException : Exception
    {
        public OssException(string message) : base(message) { }
    }
}
