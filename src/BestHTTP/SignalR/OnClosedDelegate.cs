/*
 * Callback signature taking only the Connection, with no further data.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnClosedDelegate(Connection connection);
}
