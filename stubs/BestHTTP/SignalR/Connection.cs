// Stand-in for BestHTTP's BestHTTP.SignalR.Connection: holds the hub address and its state; the game opens no SignalR connection, and this one connects to nothing.
using System;

namespace BestHTTP.SignalR
{
    public class Connection
    {
        public Uri Uri { get; private set; }

        public ConnectionStates State { get; private set; }

        public Connection(Uri uri)
        {
            Uri = uri;
            State = ConnectionStates.Initial;
        }
    }
}
