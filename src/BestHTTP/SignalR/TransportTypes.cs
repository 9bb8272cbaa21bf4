/*
 * SignalR transport kinds, and the states a transport passes through from Initial to Closed.
 */
namespace BestHTTP.SignalR
{
    public enum TransportTypes
    {
        WebSocket,

        ServerSentEvents,

        LongPoll
    }

    public enum TransportStates
    {
        Initial,
        Connecting,
        Reconnecting,
        Starting,
        Started,
        Closing,
        Closed
    }
}
