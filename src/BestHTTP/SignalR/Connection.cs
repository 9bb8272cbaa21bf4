using System;

namespace BestHTTP.SignalR
{
    /// <summary>
    /// Initial is zero, so a fresh value reads as not started.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }
    
    /// <summary>
    /// Stored as a byte. Order runs from 2.0 up to 2.2, so a later value means a newer version.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2,
    }

    public enum RequestTypes
    {
        /// <summary>
        /// Pre-connection request.
        /// </summary>
        Negotiate,

        Connect,

        Start,

        Poll,

        Send,

        Reconnect,

        Abort,

        Ping,
    }

    /// <summary>
    /// KeepAlive is zero, so an unset value reads as keep-alive.
    /// </summary>
    public enum MessageTypes
    {
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress,
    }

    /// <summary>
    /// The event's delegate definition.
    /// </summary>
    /// <param name="connection">The source of the event.</param>
    /// <param name="oldState">The old state of the connection.</param>
    /// <param name="newState">The new state of the connection.</param>
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);

    /// <summary>
    /// The event's delegate definition.
    /// </summary>
    /// <param name="connection">The source of the event.</param>
    /// <param name="error">The error string.</param>
    public delegate void OnErrorDelegate(Connection connection, string error);

    /// <summary>
    /// The event's delegate definition.
    /// </summary>
    /// <param name="connection">The source of the event.</param>
    public delegate void OnClosedDelegate(Connection connection);

    /// <summary>
    /// The event's delegate definition.
    /// </summary>
    /// <param name="connection">The source of the event.</param>
    public delegate void OnConnectedDelegate(Connection connection);

    /// <summary>
    /// Gets payloads that are not hub messages, as an untyped object.
    /// </summary>
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);

    /// <summary>
    /// Receives each request with its RequestTypes value before it goes out.
    /// </summary>
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
}
