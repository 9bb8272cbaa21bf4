// Stand-in for BestHTTP's ConnectionBase: src/BestHTTP/HTTPConnection.cs only names it.
namespace BestHTTP
{
    public class ConnectionBase
    {
    }
}
