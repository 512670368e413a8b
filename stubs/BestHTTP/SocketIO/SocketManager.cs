// Stand-in for BestHTTP's socket.io client (BestHTTP.SocketIO: SocketManager, SocketOptions, Socket, Packet, SocketIOCallback): there is no chat server here, so it connects to nothing and says so through the socket's Error event.
using System;
using System.Collections.Generic;
using BestHTTP.SocketIO.Events;

namespace BestHTTP.SocketIO
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

    public class SocketOptions
    {
        public bool AutoConnect = true;

        public bool Reconnection = true;
    }

    public class Packet
    {
        public SocketIOEventTypes SocketIOEvent { get; private set; }

        public string EventName { get; private set; }

        public Packet(SocketIOEventTypes socketIOEvent, string eventName)
        {
            SocketIOEvent = socketIOEvent;
            EventName = eventName;
        }

        public override string ToString()
        {
            return SocketIOEvent + " " + EventName;
        }
    }

    public class SocketManager
    {
        public Uri Uri { get; private set; }

        public SocketOptions Options { get; private set; }

        /// <summary>
        /// The socket of the root namespace "/".
        /// </summary>
        public Socket Socket { get; private set; }

        public SocketManager(Uri uri, SocketOptions options)
        {
            Uri = uri;
            Options = options;
            Socket = new Socket("/", this);
            if (options.AutoConnect)
            {
                Open();
            }
        }

        /// <summary>
        /// Unlike BestHTTP, whose Open connects to the server, this stub only raises the Error
        /// event on the root socket; when the constructor calls it, no handler has been registered
        /// yet, so nothing receives that error.
        /// </summary>
        public void Open()
        {
            Socket.Raise(SocketIOEventTypes.Error, "Error", "socket.io stand-in: no chat server, " + Uri + " is not connected");
        }

        public void Close()
        {
        }
    }

    public class Socket
    {
        private readonly Dictionary<string, List<SocketIOCallback>> handlers = new Dictionary<string, List<SocketIOCallback>>();

        public string Namespace { get; private set; }

        public SocketManager Manager { get; private set; }

        /// <summary>
        /// Set by the server on connect; never connected here, so null.
        /// </summary>
        public string Id { get; private set; }

        public bool IsOpen { get; private set; }

        internal Socket(string nsp, SocketManager manager)
        {
            Namespace = nsp;
            Manager = manager;
        }

        public Socket On(SocketIOEventTypes type, SocketIOCallback callback)
        {
            return On(type.ToString(), callback);
        }

        public Socket On(string eventName, SocketIOCallback callback)
        {
            List<SocketIOCallback> list;
            if (!handlers.TryGetValue(eventName, out list))
            {
                list = new List<SocketIOCallback>();
                handlers.Add(eventName, list);
            }
            list.Add(callback);
            return this;
        }

        /// <summary>
        /// Nothing is sent while the socket is not open, and it never opens here.
        /// </summary>
        public Socket Emit(string eventName, params object[] args)
        {
            // BestHTTP sends the event to the server; this stub only logs a warning, since IsOpen
            // is never set true.
            if (!IsOpen)
            {
                UnityEngine.Debug.LogWarning("socket.io stand-in: not connected, \"" + eventName + "\" not sent");
            }
            return this;
        }

        internal void Raise(SocketIOEventTypes type, string eventName, params object[] args)
        {
            List<SocketIOCallback> list;
            if (!handlers.TryGetValue(eventName, out list))
            {
                return;
            }
            Packet packet = new Packet(type, eventName);
            foreach (SocketIOCallback callback in list.ToArray())
            {
                callback(this, packet, args);
            }
        }
    }
}
