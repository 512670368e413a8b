/*
 * Holds one serializable chat message; its string fields start as empty strings, so any text field
 * the data leaves unset is not null.
 */
using System;

/// <summary>A chat message.</summary>
[Serializable]
public class MessageList
{
	public int id;
	public int room_id;
	public int player_id;
	public int player_server_id;
	public int unit_id;
	public string name = string.Empty;
	public string message = string.Empty;
	public string created = string.Empty;
	public string modified = string.Empty;
}
