/*
 * Serializable records holding a player's ids and, for each server, that player's level and
 * recommended unit id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocalUserData
{
	public int player_id;
	public string public_id = string.Empty;
	public int player_server_id;
	public string player_server_id_list = string.Empty;
	public List<LocalServerData> player_server_dataList;
}

[Serializable]
public class LocalServerData
{
	public int server_id;
	public int level;
	public int recommend_unit_id;
}
