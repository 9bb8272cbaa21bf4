namespace BestHTTP {
    /// <summary>
    /// Implemented by protocols that HTTPManager drives through HandleEvents during its update.
    /// </summary>
    public interface IProtocol
    {
        /// <summary>
        /// Should return with True if the protocol is closed. And data exchange can't be initiated with the server.
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// This function is called by the HTTPManager in its OnUpdate function. We can use it to do any non-threaded updates.
        /// </summary>
        void HandleEvents();
    }
}
