// Stand-in for BestHTTP's ServerSentEvents EventSource and Message: src/BestHTTP/ServerSentEvents/EventSource.cs only names them.
namespace BestHTTP.ServerSentEvents
{
    public class EventSource
    {
    }

    public class Message
    {
    }
}
