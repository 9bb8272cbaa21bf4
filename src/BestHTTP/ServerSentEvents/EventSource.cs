namespace BestHTTP.ServerSentEvents
{
    /// <summary>
    /// The possible states of an EventSource.
    /// </summary>
    public enum States
    {
        /// <summary>
        /// The connection has not yet been established.
        /// </summary>
        Initial,

        /// <summary>
        /// The user agent is trying to open a connection to the server.
        /// </summary>
        Connecting,

        /// <summary>
        /// The server sent a successful response and reading its content.
        /// </summary>
        Open,

        /// <summary>
        /// Reconnection interval passed, connecting to the server.
        /// </summary>
        Retrying,

        /// <summary>
        /// User called the Close() method.
        /// </summary>
        Closing,

        /// <summary>
        /// Connection closed.
        /// </summary>
        Closed
    }

    /// <summary>
    /// Called every time when there is an error. Subscriptions of the OnError event will be copied to internal subscriptions.
    /// </summary>
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
    /// <summary>
    /// Called every time when we received a message.
    /// </summary>
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
    /// <summary>
    /// Generic event delegate, used by the OpenEvent and ClosedEvent.
    /// </summary>
    public delegate void OnGeneralEventDelegate(EventSource eventSource);
    /// <summary>
    /// The OnStateChanged event's delegate definition
    /// </summary>
    /// <param name="eventSource">The EventSource instance that called the event.</param>
    /// <param name="oldState">The State that the EventSource had before the change.</param>
    /// <param name="newState">The State of the EventSource after the change.</param>
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);

    /// <summary>
    /// Same shape as OnMessageDelegate: it receives the source and one message. This lets a single
    /// handler serve either.
    /// </summary>
    public delegate void OnEventDelegate(EventSource eventSource, Message message);

    /// <summary>
    /// Returns a bool, so a handler gives a yes or no to the EventSource about the pending retry.
    /// </summary>
    public delegate bool OnRetryDelegate(EventSource eventSource);
}
