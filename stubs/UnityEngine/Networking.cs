// Stands in for the Unity engine: UnityEngine.Networking (UnityWebRequest and its handlers), doing real HTTP with HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        // No proxy: requests go straight to the host named in the URL.
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        private readonly Dictionary<string, string> _requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly string _url, _method;

        public UnityWebRequest(string url, string method)
        {
            _url = url;
            _method = method;
        }

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }

        /// <summary>No answer came: the host could not be resolved or reached, or the connection failed.</summary>
        public bool isNetworkError { get; private set; }

        public bool isHttpError { get { return !isNetworkError && responseCode >= 400; } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }

        /// <summary>Releases the handlers; the engine frees their native buffers here.</summary>
        public void Dispose() { uploadHandler = null; downloadHandler = null; }

        public void SetRequestHeader(string name, string value) { _requestHeaders[name] = value; }

        public string GetResponseHeader(string name) { return _responseHeaders.TryGetValue(name, out string value) ? value : null; }

        /// <summary>Sends on a background task; the operation becomes done on the main thread in the frame after the answer.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // This stub starts a new send each time the method is called. Unity throws
            // InvalidOperationException when SendWebRequest is called a second time on the same
            // request.
            var operation = new UnityWebRequestAsyncOperation();
            Task.Run(Send).ContinueWith(_ => PlayerLoop.Post(operation.SetDone));
            return operation;
        }

        private async Task Send()
        {
            try
            {
                using (var request = new HttpRequestMessage(new HttpMethod(_method), _url))
                {
                    if (uploadHandler != null)
                    {
                        request.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                        string contentType = uploadHandler.contentType ?? (_requestHeaders.TryGetValue("Content-Type", out string set) ? set : "application/octet-stream");
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                    }
                    foreach (KeyValuePair<string, string> header in _requestHeaders)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && !header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = await Client.SendAsync(request))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                        {
                            _responseHeaders[header.Key] = string.Join(", ", header.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                        {
                            _responseHeaders[header.Key] = string.Join(", ", header.Value);
                        }
                        responseCode = (long)response.StatusCode;
                        if (responseCode >= 400)
                        {
                            error = "HTTP/" + response.Version.ToString(2) + " " + responseCode + " " + response.ReasonPhrase;
                        }
                        downloadHandler?.Receive(body);
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound ? "Cannot resolve destination host"
                    : e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public abstract class DownloadHandler
    {
        /// <summary>The body received (empty until the answer came).</summary>
        public byte[] data { get; private set; } = new byte[0];

        internal void Receive(byte[] body) { data = body; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
