/*
 * Connects to the chat server over Socket.IO and turns incoming chat events into MessageList
 * entries. Initialize must run first: it sets a session cookie, picks the endpoint from
 * Setting.instance.isCheckVersion, registers handlers and opens the manager. The connect and
 * disconnect handlers set the isConnected and currentSocket state that JoinChannel checks. OnChat
 * stores each message in ChatDataProcess and refreshes the chat popup when it is shown. OnDestroy
 * closes the manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using BestHTTP;
using BestHTTP.Cookies;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;

/**
* ChatProcess
*/

public class ChatProcess : MonoBehaviour 
{

    private bool isConnected;

    public bool IsConnected { get { return isConnected; } }

    public void Initialize()
    {
        BestHTTP.SocketIO.SocketOptions options = new BestHTTP.SocketIO.SocketOptions();
        options.AutoConnect = false;
        options.Reconnection = true;
        
        // Splits the cookie string at '='. "sid=abc" gives name sid and value abc; for "a=b=c"
        // only "b" is used as the value. A string without '=' sets no cookie.
        string[] cookie = Setting.instance.Cookie_id.Split('=');
        if (cookie.Length > 1)
        {
            Cookie c = new Cookie(cookie[0], cookie[1]);
            BestHTTP.Cookies.CookieJar.Set(c);
        }
        
        string url = "http://chat-dev.example:6001/socket.io/";
        
        if (Setting.instance.isCheckVersion == true)
        {
            url = "http://chat-dev.example:6001/socket.io/";
        }
        else
        {
            url = "https://chat.example:6001/socket.io/";
        }
        
        // Handlers are registered before Open, since AutoConnect is off and nothing connects until
        // then.
        Manager = new BestHTTP.SocketIO.SocketManager(new Uri(url), options);

        Manager.Socket.On(SocketIOEventTypes.Connect, OnConnect);

        Manager.Socket.On(SocketIOEventTypes.Disconnect, OnDisConnect);

        Manager.Socket.On(SocketIOEventTypes.Event, OnChat);

        Manager.Socket.On("subscribe", OnSubscribe);

        Manager.Socket.On(SocketIOEventTypes.Error, delegate(Socket socket, Packet packet, object[] args)
            {
                Debug.LogError(string.Format("Error: {0}", args[0].ToString()));
            });


        Manager.Open();
    }

    private SocketManager Manager;

    private Socket currentSocket;

    /// <summary>
    /// Does nothing until OnConnect has stored a socket; it emits a subscribe event carrying the
    /// channel name.
    /// </summary>
    public void JoinChannel(string channel_name)
    {
        if (IsConnected == false || currentSocket == null)
            return;

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("channel", channel_name);
        currentSocket.Emit("subscribe", dic);
    }


    void OnConnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.LogWarning("OnConnect:" + socket.Id + " , " + socket.IsOpen);
        this.isConnected = true;
        this.currentSocket = socket;
    }

    void OnDisConnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.LogWarning("OnConnect:" + socket.Id + " , " + socket.IsOpen);
        this.isConnected = false;
        this.currentSocket = null;
    }

    /// <summary>
    /// Expects args[0] to be a non-empty string and args[1] a non-empty dictionary, and ignores the
    /// event otherwise.
    /// </summary>
    void OnChat(Socket socket, Packet packet, params object[] args)
    {
        Debug.LogWarning("OnChat");
        Debug.LogWarning("" + socket);
        Debug.LogWarning("" + packet);
        Debug.LogWarning("" + args);
        
        string text = args[0] as string;

        Dictionary<string, object> dic = args[1] as Dictionary<string, object>;

        Debug.Log(text);

        if (text == null || text.Length == 0)
            return;

        if (dic == null || dic.Count == 0)
            return;

        /*
	    		{message:"ddd", name:빠른 슬라임, niumber:0, room_id:1, player_id:2588, unit_id:1027, id:2038, modified:2015-08-31 14:44:30 }
         */

        MessageList msg = new MessageList();
        // Every key read here except player_server_id must be present; a missing one throws
        // KeyNotFoundException.
        msg.room_id = System.Convert.ToInt32(dic["room_id"]);
        msg.player_id = System.Convert.ToInt32(dic["player_id"]);

        if (dic.ContainsKey("player_server_id"))
        {
            msg.player_server_id = System.Convert.ToInt32(dic["player_server_id"]);
        }

        msg.unit_id = System.Convert.ToInt32(dic["unit_id"]);
        msg.name = System.Convert.ToString(dic["name"]);
        msg.message = System.Convert.ToString(dic["message"]);
        msg.id = System.Convert.ToInt32(dic["id"]);
        // Both created and modified are taken from the server's modified field.
        msg.created = System.Convert.ToString(dic["modified"]);
        msg.modified = msg.created;


        MonoSingleton<ChatDataProcess>.Instance.AddChatData(msg);

        // The message is stored first, so the refreshed scroll already includes it.
        if (MonoSingletonDontDestroyed<UIPopupManager>.Instance.IsShow(PopupType.ChatTop) == true)
        {
            UIPopup_ChatTop ui = MonoSingletonDontDestroyed<UIPopupManager>.Instance.GetPopup<UIPopup_ChatTop>(PopupType.ChatTop);

            if (ui != null)
                TransparentLoading.Process (true, ui.coRefreshScroll (msg.room_id));
        }
    }

    void OnSubscribe(Socket socket, Packet packet, params object[] args)
    {
        Debug.LogWarning("OnSubscribe");
        Debug.LogWarning("" + socket);
        Debug.LogWarning("" + packet);
        Debug.LogWarning("" + args);
    }

    void OnDestroy()
    {
        if (Manager != null)
        {
            Manager.Close();
        }
    }
}
