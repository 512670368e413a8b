/*
 * Callback signature receiving the Connection and an error description string.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnErrorDelegate(Connection connection, string error);
}
