/*
 * Serializable union record: name, master player, comment, level and exp, and several int auth
 * fields.
 */
using System;

[Serializable]
public class UnionData
{
    public int id;
    public string name = string.Empty;
    public int master_player_id;
    public string comment = string.Empty;
    public int master_pvp_entry;
    public int level;
    public int exp;
    /// <summary>
    /// Each auth_ field is an int, so its meaning rests on the values stored.
    /// </summary>
    public int auth_comment;
    public int auth_use_elixir;
    public int auth_operation;
    public int auth_expiration_date;
    public int auth_set_officer;
    public int auth_restoration_union;
    public string created = string.Empty;
    public string modified = string.Empty;
}
