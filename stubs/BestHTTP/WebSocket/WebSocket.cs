// Stand-in for BestHTTP's WebSocket: a client over System.Net.WebSockets.ClientWebSocket whose
// events are raised on the thread (SynchronizationContext) that called Open. A wss:// server's
// certificate must be one the system trusts, or the one in the file that GAME_SERVER_CERT names
// (the game server stand-in writes its own there).
using System;
using System.IO;
using System.Net.Security;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public class WebSocket
    {
        private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan CloseTimeout = TimeSpan.FromSeconds(2);

        /// <summary>The connection is open.</summary>
        public OnWebSocketOpenDelegate OnOpen;
        /// <summary>A text frame arrived.</summary>
        public OnWebSocketMessageDelegate OnMessage;
        /// <summary>A binary frame arrived.</summary>
        public OnWebSocketBinaryDelegate OnBinary;
        /// <summary>The connection ended with a close handshake (ours or the server's).</summary>
        public OnWebSocketClosedDelegate OnClosed;
        /// <summary>The connection could not be made, or dropped without a close handshake.</summary>
        public OnWebSocketErrorDelegate OnError;

        /// <summary>
        /// Carries the Proxy to connect through, and the Response when the server answered the
        /// upgrade with an error status (null otherwise).
        /// </summary>
        public HTTPRequest InternalRequest { get; private set; }

        public Uri Uri { get; private set; }

        private readonly object _lock = new object();
        private ClientWebSocket _socket;
        private SynchronizationContext _context;
        private Task _sendTail = Task.CompletedTask;   // sends run one after another, in order
        private Task _receiveLoop;
        private volatile bool _closeRequested;
        private int _ended;                              // 1 once OnClosed or OnError was raised

        public WebSocket(Uri uri)
        {
            Uri = uri;
            InternalRequest = new HTTPRequest(uri, null);
        }

        /// <summary>
        /// Starts connecting and returns at once; OnOpen or OnError follows.
        /// </summary>
        public void Open()
        {
            lock (_lock)
            {
                if (_socket != null || _closeRequested)
                {
                    return;
                }
                _context = SynchronizationContext.Current;
                _socket = new ClientWebSocket();
                _socket.Options.CollectHttpResponseDetails = true;
                // Only the request's own proxy is used, never one from the environment.
                _socket.Options.Proxy = InternalRequest.Proxy != null ? HTTPRequest.ToWebProxy(InternalRequest.Proxy) : null;
                _socket.Options.RemoteCertificateValidationCallback = IsTrusted;
                // Sends made before the connection is up wait for it.
                _sendTail = Task.Run(ConnectAsync);
            }
        }

        /// <summary>
        /// Queues a text frame.
        /// </summary>
        public void Send(string message)
        {
            if (_closeRequested)
            {
                return;
            }
            byte[] data = Encoding.UTF8.GetBytes(message);
            Enqueue(async () =>
            {
                ClientWebSocket socket = _socket;
                if (socket == null || socket.State != WebSocketState.Open)
                {
                    return;
                }
                await socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Closes gracefully (after the queued sends) and raises OnClosed(1000) once.
        /// </summary>
        public void Close()
        {
            lock (_lock)
            {
                if (_socket == null || _closeRequested || Volatile.Read(ref _ended) != 0)
                {
                    return;
                }
                _closeRequested = true;
            }
            Task closeSent = Enqueue(async () =>
            {
                ClientWebSocket socket = _socket;
                if (socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseReceived)
                {
                    using (CancellationTokenSource timeout = new CancellationTokenSource(CloseTimeout))
                    {
                        await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", timeout.Token).ConfigureAwait(false);
                    }
                }
            });
            Task.Run(async () =>
            {
                await Task.WhenAny(closeSent, Task.Delay(CloseTimeout)).ConfigureAwait(false);
                // The receive loop ends when the server's close frame comes back.
                Task loop = _receiveLoop;
                if (loop != null)
                {
                    await Task.WhenAny(loop, Task.Delay(CloseTimeout)).ConfigureAwait(false);
                }
                Shut();
                RaiseClosed(1000, "Bye!");
            });
        }

        /// <summary>
        /// The system's verdict, except that a chain the system does not trust may end at the
        /// certificate in GAME_SERVER_CERT's file. The host name must match either way.
        /// </summary>
        private static bool IsTrusted(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None)
            {
                return true;
            }
            string file = Environment.GetEnvironmentVariable("GAME_SERVER_CERT");
            if (errors != SslPolicyErrors.RemoteCertificateChainErrors || string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return false;
            }
            using (X509Chain own = new X509Chain())
            using (X509Certificate2 root = X509CertificateLoader.LoadCertificateFromFile(file))
            {
                own.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
                own.ChainPolicy.CustomTrustStore.Add(root);
                own.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                return own.Build(new X509Certificate2(certificate));
            }
        }

        private async Task ConnectAsync()
        {
            try
            {
                using (CancellationTokenSource timeout = new CancellationTokenSource(ConnectTimeout))
                {
                    await _socket.ConnectAsync(Uri, timeout.Token).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                int status = (int)_socket.HttpStatusCode;
                if (status != 0 && status != 101)
                {
                    InternalRequest.Response = new HTTPResponse(status, ((System.Net.HttpStatusCode)status).ToString(), null);
                }
                InternalRequest.State = HTTPRequestStates.Error;
                if (!_closeRequested)
                {
                    Shut();
                    RaiseError(ex);
                }
                return;
            }
            InternalRequest.State = HTTPRequestStates.Finished;
            if (_closeRequested)
            {
                return;
            }
            Raise(() =>
            {
                OnWebSocketOpenDelegate handler = OnOpen;
                if (handler != null)
                {
                    handler(this);
                }
            });
            _receiveLoop = Task.Run(ReceiveLoopAsync);
        }

        private async Task ReceiveLoopAsync()
        {
            byte[] buffer = new byte[8192];
            MemoryStream message = new MemoryStream();
            try
            {
                while (true)
                {
                    WebSocketReceiveResult result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        if (!_closeRequested)
                        {
                            await OnServerClose(result).ConfigureAwait(false);
                        }
                        return;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        string text = Encoding.UTF8.GetString(data);
                        Raise(() =>
                        {
                            OnWebSocketMessageDelegate handler = OnMessage;
                            if (handler != null)
                            {
                                handler(this, text);
                            }
                        });
                    }
                    else
                    {
                        Raise(() =>
                        {
                            OnWebSocketBinaryDelegate handler = OnBinary;
                            if (handler != null)
                            {
                                handler(this, data);
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                if (!_closeRequested)
                {
                    Shut();
                    RaiseError(ex);
                }
            }
        }

        /// <summary>
        /// The server started the close handshake: answer it, then report the server's code.
        /// </summary>
        private async Task OnServerClose(WebSocketReceiveResult result)
        {
            UInt16 code = (UInt16)(result.CloseStatus.HasValue ? (int)result.CloseStatus.Value : 1005);
            string reason = result.CloseStatusDescription ?? string.Empty;
            Task answered = Enqueue(async () =>
            {
                using (CancellationTokenSource timeout = new CancellationTokenSource(CloseTimeout))
                {
                    await _socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, timeout.Token).ConfigureAwait(false);
                }
            });
            await Task.WhenAny(answered, Task.Delay(CloseTimeout)).ConfigureAwait(false);
            Shut();
            RaiseClosed(code, reason);
        }

        /// <summary>
        /// Runs work after everything queued before it; a failure is swallowed (a dropped
        /// connection is reported by the receive loop).
        /// </summary>
        private Task Enqueue(Func<Task> work)
        {
            lock (_lock)
            {
                _sendTail = _sendTail.ContinueWith(async _ =>
                {
                    try
                    {
                        await work().ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                    }
                }, TaskScheduler.Default).Unwrap();
                return _sendTail;
            }
        }

        /// <summary>
        /// Drops the connection at once; safe to call more than once.
        /// </summary>
        private void Shut()
        {
            try
            {
                _socket.Abort();
                _socket.Dispose();
            }
            catch (Exception)
            {
            }
        }

        private void RaiseClosed(UInt16 code, string reason)
        {
            if (Interlocked.Exchange(ref _ended, 1) != 0)
            {
                return;
            }
            Raise(() =>
            {
                OnWebSocketClosedDelegate handler = OnClosed;
                if (handler != null)
                {
                    handler(this, code, reason);
                }
            });
        }

        private void RaiseError(Exception ex)
        {
            if (Interlocked.Exchange(ref _ended, 1) != 0)
            {
                return;
            }
            Raise(() =>
            {
                OnWebSocketErrorDelegate handler = OnError;
                if (handler != null)
                {
                    handler(this, ex);
                }
            });
        }

        /// <summary>
        /// Posts the callback to the context captured by Open, or calls it here when there was none.
        /// </summary>
        private void Raise(Action callback)
        {
            SynchronizationContext context = _context;
            if (context != null)
            {
                context.Post(_ => callback(), null);
                return;
            }
            try
            {
                callback();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("WebSocket callback failed: " + ex);
            }
        }
    }
}
