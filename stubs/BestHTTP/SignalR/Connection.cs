// Stand-in for BestHTTP's SignalR Connection: src/BestHTTP/SignalR/Connection.cs only names it.
namespace BestHTTP.SignalR
{
    public class Connection
    {
    }
}
