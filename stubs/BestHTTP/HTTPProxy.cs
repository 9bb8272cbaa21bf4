// Stand-in for BestHTTP's HTTPProxy: the address and credentials of an HTTP proxy.
using System;
using BestHTTP.Authentication;

namespace BestHTTP
{
    public class HTTPProxy
    {
        public Uri Address { get; private set; }
        public Credentials Credentials { get; private set; }
        public bool IsTransparent { get; private set; }

        public HTTPProxy(Uri address, Credentials credentials, bool isTransparent)
        {
            Address = address;
            Credentials = credentials;
            IsTransparent = isTransparent;
        }
    }
}
