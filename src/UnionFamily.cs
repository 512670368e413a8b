/*
 * Serializable union member lists. UnionFamily holds officers and servants. An officer is a player
 * summary with currencies and an embedded PlayerUnit. A servant entry links player_id and
 * servant_id and nests the UnionOfficer record for its player.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UnionFamily
{
    public List<UnionOfficer> officer;
    public List<UnionServant> servant;
}

[Serializable]
public class UnionOfficer
{
    public long id;
    public string name = string.Empty;
    public int tutorial_status;
    public int recommend_player_unit_id;
    public int quest_id;
    /// <summary>
    /// An int here, while PlayerData keeps last_play_time as a string.
    /// </summary>
    public int last_play_time;
    public int union_id;
    public int vip;
    /// <summary>
    /// Coin fields are int here, while PlayerData uses long.
    /// </summary>
    public int total_pf_coin_1;
    public int pf_coin_1;
    public int paid_pf_coin_1;
    public int game_coin_1;
    public int game_coin_2;
    public int union_point;
    public int pvp_point;
    public int equip_count_max;
    public int item_count_max;
    public string created = string.Empty;
    public string modified = string.Empty;
    /// <summary>
    /// A string, unlike the int vip field above.
    /// </summary>
    public string master_vip = string.Empty;
    public PlayerUnit player_unit;
}

[Serializable]
public class UnionServant
{
    public long id;
    public long player_id;
    public long servant_id;
    public int no;
    public string created = string.Empty;
    public string modified = string.Empty;
    public UnionOfficer player;
}
