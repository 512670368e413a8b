// Stand-in for BestHTTP's BestHTTP.SocketIO.Events.SocketIOEventTypes: the kinds of socket.io packet a handler can be registered for.
namespace BestHTTP.SocketIO.Events
{
    public enum SocketIOEventTypes
    {
        Connect,
        Disconnect,
        Event,
        Error
    }
}
