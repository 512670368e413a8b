using System;

/// <summary>
/// One game server of the server list. The counts are the join counts at which the server shows
/// as congested and as full; the flags are 0 (no) or 1 (yes).
/// </summary>
[Serializable]
public class ServerListData
{
	public int id;
	public string name = string.Empty;
	/// <summary>The server's kind, e.g. containing "single".</summary>
	public string type = string.Empty;
	public string started_at = string.Empty;
	public int congested_count;
	public int full_count;
	public int is_recommended;
	public int is_account_creating_lock;
}
