/*
 * Keeps chat state in memory: the room list, the selected room, and messages grouped by room id.
 * It also pulls numeric ids out of stamp and replay tokens written into message text. Messages
 * come either as a whole list per room through SetMessageList or one at a time through
 * AddChatData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

/**
* ChatDataProcess
*/

public class ChatDataProcess : MonoSingleton<ChatDataProcess> 
{
    public List<master_chat_roomRow> ChatRoomList;

    public master_chat_roomRow CurrentChatRoom;

    /// <summary>chat_room room_type values; Tell (whisper to one player) is 3.</summary>
    public enum ChatRoomType
    {
        Tell = 3,
    }

    /// <summary>
    /// Maps room_id to that room's messages in arrival order.
    /// </summary>
    public Dictionary<int, List<MessageList>> MessageList = new Dictionary<int, List<global::MessageList>>();

    /// <summary>
    /// Matches tokens such as (stamp:[12]) anywhere in the text, ignoring case; the digits are
    /// captured as group 1.
    /// </summary>
    private Regex stampRegex = new Regex(@"\(stamp:\[(\d+)\]\)", RegexOptions.IgnoreCase);
    private Regex replayRegex = new Regex(@"\(replay:\[(\d+)\]\)", RegexOptions.IgnoreCase);

    /// <summary>
    /// Stores the caller's list itself, so later AddChatData calls for this room append to that
    /// same list.
    /// </summary>
    public void SetMessageList(int room_id, List<MessageList> msgList)
    {
        List<MessageList> list = null;

        if (this.MessageList.TryGetValue(room_id, out list) == false)
        {
            this.MessageList.Add(room_id, msgList);
        }
        else
        {
            this.MessageList[room_id] = msgList;
        }
    }

    /// <summary>
    /// Creates the room's list on the first message for a room id.
    /// </summary>
    public void AddChatData(MessageList msg)
    {
        List<MessageList> list = null;

        if (MessageList.TryGetValue(msg.room_id, out list) == false)
        {
            list = new List<MessageList>();
            list.Add(msg);
            MessageList.Add(msg.room_id, list);
        }
        else
        {
            list.Add(msg);
        }
    }

    public void SetChatRoomList(List<master_chat_roomRow> chatRoomList)
    {
        this.ChatRoomList = chatRoomList;
    }

    public void SetCurrentChatRoom(master_chat_roomRow chatRoom)
    {
        this.CurrentChatRoom = chatRoom;
    }


    /// <summary>
    /// Returns the id of the first stamp token, or -1 when there is none. Digits beyond the int
    /// range make Convert.ToInt32 throw OverflowException.
    /// </summary>
    public int IsStampID(string text)
    {
        var match = stampRegex.Match(text);
        if (match.Success)
        {
            return Convert.ToInt32(match.Groups[1].Value);
        }
        return -1;
    }

    /// <summary>
    /// Works like IsStampID for replay tokens: (replay:[7]) yields 7.
    /// </summary>
    public int IsReplayID(string text)
    {
        var match = replayRegex.Match(text);
        if (match.Success)
        {
            return Convert.ToInt32(match.Groups[1].Value);
        }
        return -1;
    }

}
