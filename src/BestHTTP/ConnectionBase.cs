using BestHTTP.Extensions;
using BestHTTP.Logger;

namespace BestHTTP
{
    internal enum RetryCauses
    {
        /// <summary>
        /// None is 0, the enum default, so an unset field means no retry.
        /// </summary>
        None = 0,                       // No retry, its value indicate that this enum's value is undefined
        Reconnect = 1,                  // TCP Connection closed
        Authenticate = 2,               // The remote server requested authentication
        ProxyAuthenticate = 3           // A proxy requested authentication
    }

    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }

    public enum SupportedProtocols
    {
        /// <summary>
        /// Unknown is 0, so a default value means the protocol is unset.
        /// </summary>
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents
    }
}
