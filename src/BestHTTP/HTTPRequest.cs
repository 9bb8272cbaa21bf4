using System;
using System.Collections.Generic;

using BestHTTP.Forms;

namespace BestHTTP
{
    /// <summary>
    /// A delegate that used to send back the current download progress state to the user.
    /// </summary>
    /// <param name="originalRequest">This parameter will help identification as this delegate may be used by multiple download.</param>
    /// <param name="downloaded">How much bytes are downloaded yet.</param>
    /// <param name="downloadLength">Server told us that it will send this amount of data as a complete fragment.</param>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    /// <summary>
    /// A delegate that used to send back the current upload progress state to the user.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// HTTPRequest's current state.
    /// </summary>
    public enum HTTPRequestStates
    {
        // The request is created, but not sent
        Initial,

        // In the queue, waiting to be sent
        Queued,

        // Processing started, sending data to the server
        Processing,

        /// <summary>
        /// Finished successfully, all data arrived.
        /// </summary>
        Finished,

        /// <summary>
        /// Finished with an error. Additional error information may be available in the Error property and/or in the Exception property.
        /// </summary>
        Error,

        /// <summary>
        /// Explicit abortion by using the Abort() function.
        /// </summary>
        Aborted,

        /// <summary>
        /// Connection Establishment (Connection, TLS Negotiation, Proxy handling) takes too long. The corresponding ConnectTimeout property can be use to adjust the value.
        /// </summary>
        ConnectionTimedOut,

        /// <summary>
        /// The request didn't finished in the given time. The corresponding Timeout property can be use to adjust the value.
        /// </summary>
        TimedOut
    }

    /// <summary>
    /// Redirection check handler delegate.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    /// <summary>
    /// Gets one header name together with the list of every value sent under that name. A header
    /// that repeats arrives as a single call with several values.
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    /// <summary>
    /// Passes the request back with its response, so one handler can serve many requests and still
    /// tell which one finished.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
