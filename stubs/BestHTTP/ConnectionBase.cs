// Stand-in for BestHTTP's BestHTTP.ConnectionBase: the server a connection talks to; this stand-in keeps no connections (HTTPRequest hands on to System.Net.Http), so nothing is recycled.
namespace BestHTTP
{
    public class ConnectionBase
    {
        public string ServerAddress { get; private set; }

        public ConnectionBase(string serverAddress)
        {
            ServerAddress = serverAddress;
        }
    }
}
