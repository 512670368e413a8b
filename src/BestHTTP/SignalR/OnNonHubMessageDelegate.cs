/*
 * Callback receiving the Connection and message data typed only as object.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
}
