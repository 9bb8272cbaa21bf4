// Stand-in for BestHTTP's HTTPManager: only the global proxy setting the project reads.
namespace BestHTTP
{
    public static class HTTPManager
    {
        /// <summary>
        /// The proxy for every request and WebSocket; null (the default) means a direct connection.
        /// </summary>
        public static HTTPProxy Proxy { get; set; }
    }
}
