/*
 * Three transport kinds, WebSocket, ServerSentEvents and LongPoll, valued 0 to 2.
 */
namespace BestHTTP.SignalR
{
    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll
    }
}
