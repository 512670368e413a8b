/*
 * Seven message kinds with explicit values zero through six.
 */
namespace BestHTTP.SignalR
{
    public enum MessageTypes
    {
        KeepAlive = 0,
        Data = 1,
        Multiple = 2,
        Result = 3,
        Failure = 4,
        MethodCall = 5,
        Progress = 6
    }
}
