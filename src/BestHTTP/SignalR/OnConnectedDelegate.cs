/*
 * Callback signature that receives just the Connection instance.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnConnectedDelegate(Connection connection);
}
