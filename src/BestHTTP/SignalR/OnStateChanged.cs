/*
 * Callback receiving the Connection with its previous and new ConnectionStates.
 */
namespace BestHTTP.SignalR
{
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
}
