// Stand-in for BestHTTP's HTTPRequest: a GET over one shared HttpClient, run on the thread pool,
// whose callback is raised on the thread (SynchronizationContext) that called Send.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public class HTTPRequest
    {
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(10);
        private static readonly HttpClient SharedClient = CreateClient(null);

        private readonly OnRequestFinishedDelegate _callback;

        public Uri Uri { get; private set; }

        /// <summary>
        /// When true the request asks every cache on the way for a fresh answer.
        /// </summary>
        public bool DisableCache { get; set; }

        /// <summary>
        /// The proxy this request goes through; null for a direct connection.
        /// </summary>
        public HTTPProxy Proxy { get; set; }

        public HTTPRequestStates State { get; internal set; }

        /// <summary>
        /// The server's answer; null while processing and when no answer arrived.
        /// </summary>
        public HTTPResponse Response { get; internal set; }

        /// <summary>
        /// What went wrong when State is Error, TimedOut or ConnectionTimedOut.
        /// </summary>
        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            _callback = callback;
            State = HTTPRequestStates.Initial;
        }

        /// <summary>
        /// Starts the GET and returns at once. The callback is Posted to the SynchronizationContext
        /// current now (the game's frame loop), or called on a pool thread when there is none.
        /// </summary>
        public HTTPRequest Send()
        {
            SynchronizationContext context = SynchronizationContext.Current;
            State = HTTPRequestStates.Queued;
            Task.Run(async () =>
            {
                await RunAsync();
                Raise(context);
            });
            return this;
        }

        private async Task RunAsync()
        {
            State = HTTPRequestStates.Processing;
            HttpClient client = Proxy == null ? SharedClient : CreateClient(Proxy);
            try
            {
                using (HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Get, Uri))
                {
                    if (DisableCache)
                    {
                        message.Headers.CacheControl = new CacheControlHeaderValue { NoCache = true };
                    }
                    using (HttpResponseMessage answer = await client.SendAsync(message))
                    {
                        byte[] data = await answer.Content.ReadAsByteArrayAsync();
                        Response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, data);
                        State = HTTPRequestStates.Finished;
                    }
                }
            }
            catch (Exception ex)
            {
                Exception = ex;
                State = ClassifyFailure(ex);
            }
            finally
            {
                if (client != SharedClient)
                {
                    client.Dispose();
                }
            }
        }

        private void Raise(SynchronizationContext context)
        {
            if (_callback == null)
            {
                return;
            }
            if (context != null)
            {
                context.Post(_ => _callback(this, Response), null);
                return;
            }
            try
            {
                _callback(this, Response);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("HTTPRequest callback failed: " + ex);
            }
        }

        private static HTTPRequestStates ClassifyFailure(Exception ex)
        {
            // HttpClient's own timeout surfaces as a cancellation; a connect that never completes
            // surfaces as a socket time-out inside an HttpRequestException.
            if (ex is OperationCanceledException)
            {
                return HTTPRequestStates.TimedOut;
            }
            for (Exception inner = ex; inner != null; inner = inner.InnerException)
            {
                SocketException socketError = inner as SocketException;
                if (inner is TimeoutException || (socketError != null && socketError.SocketErrorCode == SocketError.TimedOut))
                {
                    return HTTPRequestStates.ConnectionTimedOut;
                }
            }
            return HTTPRequestStates.Error;
        }

        private static HttpClient CreateClient(HTTPProxy proxy)
        {
            SocketsHttpHandler handler = new SocketsHttpHandler();
            handler.ConnectTimeout = RequestTimeout;
            if (proxy == null)
            {
                // Only an HTTPProxy given by the caller is used, never one from the environment.
                handler.UseProxy = false;
            }
            else
            {
                handler.UseProxy = true;
                handler.Proxy = ToWebProxy(proxy);
            }
            HttpClient client = new HttpClient(handler);
            client.Timeout = RequestTimeout;
            return client;
        }

        internal static WebProxy ToWebProxy(HTTPProxy proxy)
        {
            WebProxy webProxy = new WebProxy(proxy.Address);
            if (proxy.Credentials != null)
            {
                webProxy.Credentials = new NetworkCredential(proxy.Credentials.UserName, proxy.Credentials.Password);
            }
            return webProxy;
        }
    }
}
