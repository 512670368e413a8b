/*
 * Serializable account records. ServerManage holds a join count per server id. PlayerManage holds
 * platform and server ids, login counts, a download flag, identifiers, a birthday and login times.
 */
using System;

[Serializable]
public class ServerManage
{
    public int id;
    public int join_count;
    public string created = string.Empty;
    public string modified = string.Empty;
}

[Serializable]
public class PlayerManage
{
    public int id;
    public int platform_id;
    public int player_server_id;
    public int type;
    public int gender;
    public int login_count;
    public int continuous_login_count;
    public int is_all_download;
    public string public_id = string.Empty;
    public string uuid = string.Empty;
    public string device_id = string.Empty;
    /// <summary>
    /// Server ids are kept as one string alongside the single player_server_id.
    /// </summary>
    public string player_server_id_list = string.Empty;
    public string birthday = string.Empty;
    /// <summary>
    /// Login times are strings, with pre_login_time kept beside last_login_time.
    /// </summary>
    public string last_login_time = string.Empty;
    public string pre_login_time = string.Empty;
    public string created = string.Empty;
    public string modified = string.Empty;
}
