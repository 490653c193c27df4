/*
 * Queues typed protobuf POST requests and sends them to the game server one at a time from Update,
 * with callbacks per request and events for network and HTTP failures. SendRequest wraps callers'
 * callbacks into a NetworkRequest and enqueues it; Update dequeues one request only while no
 * coroutine holds the shared _processingRequest flag. A network error switches the service to
 * disconnected, so Update instead polls the reachability URL until it answers and then raises
 * OnConnectionRestored. Repeated network errors add a growing delay before the next send.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;
using UnityEngine.Networking;

namespace Services.NetworkLayer
{
    public class NetworkService : MonoSingleton<NetworkService>
    {
        /// <summary>
        /// Seconds between reachability probes while disconnected.
        /// </summary>
        private const float CHECK_INTERNET_TIMEOUT = 30f;
        /// <summary>
        /// Seconds of extra delay per consecutive network error once backoff starts.
        /// </summary>
        private const float NETWORK_ERROR_TIMEOUT_STEP = 10f;

        /// <summary>
        /// Set by whichever coroutine is running, so Update never starts a second send or probe on
        /// top of it.
        /// </summary>
        private bool _processingRequest;
        /// <summary>
        /// Starts true so the first queued request is sent without a probe; only a network error
        /// sets it false, and only a successful probe sets it back.
        /// </summary>
        private bool _connected = true;
        /// <summary>
        /// Consecutive network errors; any response that reaches the server, including an HTTP
        /// error, resets it to zero.
        /// </summary>
        private int _networkErrorCount;
        
        private readonly Queue<NetworkRequest> _networkRequests = new Queue<NetworkRequest>();
        private readonly PBSerializator _serializator = new PBSerializator();

        /// <summary>
        /// Produces a fallback result that is passed to the success callback in place of calling
        /// the error callback.
        /// </summary>
        public delegate T DefaultValueFunc<out T>();

        /// <summary>
        /// One pending call: target path, body object, callbacks already cast to the caller's type,
        /// and the type to deserialize the reply into.
        /// </summary>
        private class NetworkRequest
        {
            private readonly string _requestUrl;
            private readonly object _message;
            private readonly Action<object> _onSuccess;
            private readonly Action _onError;

            public NetworkRequest(string requestUrl, object message, Action<object> onSuccess, Action onError)
            {
                _requestUrl = requestUrl;
                _message = message;
                _onSuccess = onSuccess;
                _onError = onError;
            }

            public string RequestUrl => _requestUrl;

            public object Message => _message;

            public Action<object> OnSuccess => _onSuccess;

            /// <summary>
            /// Set by SendRequest to the caller's T; the response bytes are deserialized into this
            /// type before OnSuccess runs.
            /// </summary>
            public Type ResponseType { get; set; }

            public Action OnError => _onError;
        }

        /// <summary>
        /// Raised once the reachability probe succeeds after a network error.
        /// </summary>
        public event Action OnConnectionRestored;
        /// <summary>
        /// Raised with the transport error text on a network failure, after the request's own error
        /// callback has run.
        /// </summary>
        public event Action<string> OnNetworkError;
        /// <summary>
        /// Raised with the HTTP status code and the server's access_error_cause header, or the
        /// transport error text when that header is missing or empty.
        /// </summary>
        public event Action<long, string> OnHttpError;

        /// <summary>
        /// When non-null it is sent as the accessToken header on every request built after it is
        /// set.
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// The game server's base URL and the reachability check URL; the start sets them from its settings.
        /// </summary>
        public string ServerUrl { get; set; } = RequestUrlConsts.SERVER_URL;

        public string CheckInternetConnectionUrl { get; set; } = RequestUrlConsts.CHECK_INTERNET_CONNECTION_SERVER_URL;

        /// <summary>
        /// While connected the request is only queued. While disconnected nothing is queued: with a
        /// producer the default is delivered at once, and without one neither callback ever runs.
        /// On failure the producer, when given, wins over onError.
        /// </summary>
        public void SendRequest<T>(string requestUrl, object message, Action<T> onSuccess, Action onError = null, DefaultValueFunc<T> defValueProducer = null)
        {
            if (_connected)
            {
                var request = new NetworkRequest(requestUrl, message, o => onSuccess?.Invoke((T) o),
                    () =>
                    {
                        if(defValueProducer != null)
                            onSuccess?.Invoke(defValueProducer());
                        else
                            onError?.Invoke();
                    })
                {
                    ResponseType = typeof(T)
                };

                _networkRequests.Enqueue(request);
            }
            else if (defValueProducer != null)
            {
                onSuccess?.Invoke(defValueProducer());
            }
        }

        /// <summary>
        /// Starting the coroutine runs it up to its first yield, so the flag is already set before
        /// the next frame's Update.
        /// </summary>
        private void Update()
        {
            if (_processingRequest)
                return;

            if (_connected)
            {
                if (_networkRequests.Count > 0)
                {
                    var request = _networkRequests.Dequeue();
                    if (request != null)
                        StartCoroutine(SendRequestCoroutine(request));
                }
            }
            else
            {
                // Requests queued before the disconnect stay in the queue and are sent after the
                // probe succeeds.
                StartCoroutine(WaitForInternetConnection());
            }
        }

        /// <summary>
        /// Sends a GET to CheckInternetConnectionUrl and retries every 30 seconds until a response
        /// arrives without a network error. An HTTP error status still counts as reachable.
        /// </summary>
        private IEnumerator WaitForInternetConnection()
        {
            _processingRequest = true;
            try
            {
                while (true)
                {
                    using var www = UnityWebRequest.Get(CheckInternetConnectionUrl);
                    yield return www.SendWebRequest();
                    if (!www.isNetworkError)
                    {
                        _connected = true;
                        break;
                    }

                    yield return new WaitForSeconds(CHECK_INTERNET_TIMEOUT);
                }
            }
            finally
            {
                // Cleared before OnConnectionRestored so handlers can queue work that Update picks
                // up on the next frame.
                _processingRequest = false;
            }

            OnConnectionRestored?.Invoke();
        }

        private IEnumerator SendRequestCoroutine(NetworkRequest request)
        {
            _processingRequest = true;
            try
            {
                // Backoff starts at the third consecutive error: 3 errors wait 30 s, 4 wait 40 s,
                // and 5 or more are capped at 50 s.
                if (_networkErrorCount > 2)
                {
                    var step = Math.Min(_networkErrorCount, 5);
                    yield return new WaitForSeconds(step * NETWORK_ERROR_TIMEOUT_STEP);
                }

                using var www = PrepareWebRequst(request);
                yield return www.SendWebRequest();
                if (www.isNetworkError)
                {
                    // The failed request is not re-queued; its error callback, or fallback value,
                    // is its only outcome.
                    _connected = false;
                    request.OnError?.Invoke();
                    var handler = OnNetworkError;
                    Debug.LogError($"Network Service: Network error [{www.error}]. Sending request: [{request.RequestUrl}]");
                    handler?.Invoke(www.error);
                    _networkErrorCount++;
                }
                else
                {
                    // The server was reached, so backoff is reset even when the status is an HTTP
                    // error.
                    _networkErrorCount = 0;

                    if (www.isHttpError)
                    {
                        request.OnError?.Invoke();
                        
                        var responseError = www.GetResponseHeader("access_error_cause");
                        if (string.IsNullOrEmpty(responseError))
                            responseError = www.error;

                        Debug.LogError($"Network Service: HTTP error code [{www.responseCode}]:[{www.error}]. Sending request: [{request.RequestUrl}]");
                        var handler = OnHttpError;
                        handler?.Invoke(www.responseCode, responseError);
                    }
                    else
                    {
                        // The response type comes from the request, so the cast in the success
                        // wrapper matches what the deserializer returns.
                        var data = www.downloadHandler.data;
                        object response;
                        using (Stream stream = new MemoryStream(data))
                            response = _serializator.Deserialize(stream, null, request.ResponseType);

                        Debug.Log(
                            $"Network service: receive response from {request.RequestUrl}, payload: {data.Length} bytes.");
                        request.OnSuccess(response);
                    }
                }
            }
            finally
            {
                _processingRequest = false;
            }
        }

        /// <summary>
        /// Builds a POST to ServerUrl joined directly with the request path. A body is attached
        /// only for a non-null message, encoded as protobuf, and a buffer download handler is
        /// always set so the reply bytes can be read.
        /// </summary>
        private UnityWebRequest PrepareWebRequst(NetworkRequest request)
        {
            var www = new UnityWebRequest(ServerUrl + request.RequestUrl, "POST");

            if (AccessToken != null)
            {
                www.SetRequestHeader("accessToken", AccessToken);
            }

            byte[] bytes = null;
            if (request.Message != null)
            {
                bytes = SerializeMessage(request.Message);
                var uploadHandler = new UploadHandlerRaw(bytes);
                uploadHandler.contentType = "application/x-protobuf";
                www.uploadHandler = uploadHandler;
            }

            www.downloadHandler = new DownloadHandlerBuffer();
            Debug.Log($"Network service: send request {request.RequestUrl}, payload: {bytes?.Length ?? 0} bytes.");
            return www;
        }

        private byte[] SerializeMessage(object message)
        {
            if (message != null)
            {
                using (var stream = new MemoryStream())
                {
                    _serializator.Serialize(stream, message);
                    stream.Flush();
                    return stream.ToArray();
                }
            }

            return null;
        }

        /// <summary>
        /// Drops requests still waiting in the queue; a request already being sent still completes
        /// and calls back.
        /// </summary>
        public void Clear()
        {
            _networkRequests.Clear();
        }
    }
}
