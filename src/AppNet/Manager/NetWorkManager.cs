using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP.WebSocket;
using BestHTTP;
using AppNet.Interface;
namespace AppNet.Manager
{
    /// <summary>
    /// 网络管理器，WebSocket管理
    /// </summary>
    public class NetWorkManager
    {
        /// <summary>
        /// 设置单一对象模式1
        /// </summary>
        private static NetWorkManager _instance = null;

        /// <summary>
        /// This is a public field, so outside code can set it to null. The add, remove and dispatch
        /// methods each check for that.
        /// </summary>
        public List<INetListener> _listListener = null;

        WebSocket _webSocket;

        System.Action _onConnected;

        System.Action _onClosed;

        System.Action _onError;

        /// <summary>
        /// The constructor is public. An instance made directly has its own listener list and
        /// socket, separate from getInstance's.
        /// </summary>
        public NetWorkManager()
        {
            _listListener = new List<INetListener>();
        }

        /// <summary>
        /// 设置单一对象模式2
        /// </summary>
        public static NetWorkManager getInstance()
        {
            // The instance is created on first call and reused afterwards.
            if (_instance == null)
            {
                _instance = new NetWorkManager();
                return _instance;
            }
            else
            {
                return _instance;
            }
        }

        /// <summary>
        /// 析构
        /// </summary>
        ~NetWorkManager()
        {
        }

        /// <summary>
        /// 增加网络事件监听
        /// </summary>
        /// <param name="_listener"></param>
        public void addNetListener(INetListener _listener)
        {
            if (_listListener == null)
            {
                Debuger.LogError("NetManager Listener is null!!! ");
                return;
            }

            // The Contains check keeps a listener from being registered twice, so each packet
            // reaches it once.
            if (!_listListener.Contains(_listener))
            {
                _listListener.Add(_listener);
            }
        }

        /// <summary>
        /// 移除网络事件监听
        /// </summary>
        /// <param name="_listener"></param>
        public void removeListener(INetListener _listener)
        {
            if (_listListener != null)
            {
                _listListener.Remove(_listener);
            }
        }

        /// <summary>
        /// 连接Websocket服务器
        /// </summary>
        public void connectWS(string _url, int _port, System.Action _onConnected, System.Action _onClosed, System.Action _onError)
        {
            // Only one socket is kept; the previous one is closed before its replacement is made,
            // its close and error events detached first so that they cannot touch the new one.
            if (_webSocket != null)
            {
                Debuger.Log("关闭上一个连接");
                _webSocket.OnClosed -= OnClosed;
                _webSocket.OnError -= OnError;
                _webSocket.Close();
            }
            // The callbacks are stored before Open so they are in place when events fire. They are
            // invoked without null checks, so pass non-null actions.
            this._onConnected = _onConnected;
            this._onClosed = _onClosed;
            this._onError = _onError;

            string url = _url + ":" + _port;

            Uri uri = new Uri(url);
            _webSocket = new WebSocket(uri);
            // Copies the global HTTP proxy onto this socket's request, so the WebSocket goes
            // through the same proxy as HTTP requests.
            if (HTTPManager.Proxy != null)
            {
                _webSocket.InternalRequest.Proxy = new HTTPProxy(HTTPManager.Proxy.Address, HTTPManager.Proxy.Credentials, false);
            }
            _webSocket.OnOpen += onConnected;
            // Listeners receive text frames as they are and binary frames decoded in OnBinaryReceived.
            _webSocket.OnMessage += OnMessageReceived;
            _webSocket.OnBinary += OnBinaryReceived;
            _webSocket.OnClosed += OnClosed;
            _webSocket.OnError += OnError;

            _webSocket.Open();
            Debuger.Log("WebSocket:: Opening...");
        }

        /// <summary>
        /// 发送网络数据包
        /// </summary>
        /// <param name="content"></param>
        public void sendPacket(string content)
        {
            if (_webSocket != null)
            {
                // The string overload sends a text frame.
                _webSocket.Send(content);
            }
            else
            {
                Debuger.LogError("WebSocket:: _ws is null!");
            }
        }

        /// <summary>
        /// 关闭客户端连接
        /// </summary>
        public void close()
        {
            if (_webSocket != null)
            {
                _webSocket.Close();
                Debuger.Log("WebSocket:: close");
            }
        }

        /// <summary>
        /// 连接上WS
        /// </summary>
        void onConnected(WebSocket ws)
        {
            Debuger.Log("WebSocket:: Connected");
            _onConnected();
        }

        /// <summary>
        /// 收到ws服务器返回的消息
        /// </summary>
        void OnMessageReceived(WebSocket ws, string message)
        {
            Debuger.Log("WebSocket:: MessageReceived " + message);
            callINetListener(message);
        }

        /// <summary>
        /// 收到ws服务器返回的字节
        /// </summary>
        void OnBinaryReceived(WebSocket ws, byte[] data)
        {
            // Bytes are decoded with UTF-8, as on the HTTP path.
            string content = Encoding.UTF8.GetString(data);

            callINetListener(content);
        }

        /// <summary>
        /// 断开ws连接
        /// </summary>
        void OnClosed(WebSocket ws, UInt16 code, string message)
        {
            Debuger.Log("WebSocket onClosed! Code: " + code + " Message : " + message);
            // Clearing the field makes sendPacket log an error instead of sending, and lets the
            // next connectWS skip Close.
            _webSocket = null;
            _onClosed();
        }

        /// <summary>
        /// 发生错误
        /// </summary>
        void OnError(WebSocket ws, System.Exception ex)
        {
            string errorMsg = string.Empty;
            // The server status is added only when a response exists; a failure before any answer
            // leaves it empty.
            if (ws.InternalRequest.Response != null)
            {
                errorMsg = string.Format("Status Code from Server: {0} and Message: {1}", ws.InternalRequest.Response.StatusCode, ws.InternalRequest.Response.Message);
            }

            Debuger.Log("WebSocket:: onError EX: \n" + (ex != null ? ex.Message : ("Unknown Error " + errorMsg)));
            _webSocket = null;
            _onError();
        }

        /// <summary>
        /// 错误处理
        /// </summary>
        void OnErrorDescript(WebSocket ws, string reason)
        {
            Debuger.Log("onErrorDes : " + reason);
        }

        /// <summary>
        /// 调用网络监听器中的回调
        /// </summary>
        public void callINetListener(String packet)
        {
            if (_listListener == null)
            {
                Debuger.LogError("sendIHTTPListenerMessage error");
                return;
            }

            // Walks backwards, so a listener that removes itself during its callback does not make
            // the loop skip or repeat an entry. Listeners added during dispatch are not called
            // this round.
            int i = _listListener.Count;
            while (--i >= 0)
            {
                INetListener _listener = _listListener[i];
                _listener.receiveCallBack(packet);
            }
        }

        /// <summary>
        /// 发送请求包
        /// </summary>
        public void sendHttpRequest(string url, System.Action<int, string> callback)
        {
            Debuger.Log("Http请求 " + url);
            // Each request keeps its own callback, so replies that cross still reach their callers.
            HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) => httpResponse(req, resp, callback));
            // Each call goes to the server rather than being answered from BestHTTP's cache.
            request.DisableCache = true;
            request.Send();
        }

        /// <summary>
        /// Http响应处理
        /// </summary>
        void httpResponse(HTTPRequest req, HTTPResponse resp, System.Action<int, string> _onResponse)
        {
            string content = string.Empty;
            // state becomes 1 only for a finished request with a success status. Every other
            // outcome, including an HTTP error status, reports 0 with empty content.
            int state = HttpState.Failure;
            switch (req.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    if (resp.IsSuccess)
                    {
                        content = Encoding.UTF8.GetString(resp.Data);
                        state = HttpState.Success;
                    }
                    else
                        Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                        resp.StatusCode,
                                                        resp.Message,
                                                        resp.DataAsText));
                    break;

                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    Debuger.LogError("Request Finished with Error! " + (req.Exception != null ?
                                                    (req.Exception.Message + "\n" + req.Exception.StackTrace) :
                                                    "No Exception"));
                    break;

                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    Debug.LogWarning("Request Aborted!");
                    break;

                // Connecting to the server is timed out.
                case HTTPRequestStates.ConnectionTimedOut:
                    Debuger.LogError("Connection Timed Out!");
                    break;

                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    Debuger.LogError("Processing the request Timed Out!");
                    break;
            }

            // The callback fires for every outcome, failures included.
            if (_onResponse != null)
            {
                _onResponse(state, content);
            }
        }
    }
}
