/*
 * Serializable player profile: level and exp, tutorial state, recommended unit, quest and union
 * ids, VIP, currencies, points, action point and present counters, and a fund bonus.
 */
using System;

[Serializable]
public class PlayerData
{
    public int id;
    public string name = string.Empty;
    public int exp;
    public int level;
    public int tutorial_status;
    public string last_play_time = string.Empty;
    public int recommend_player_unit_id;
    public int recommend_unit_id;
    public int quest_id;
    public int union_id;
    public int vip;
    public int elixir;
    /// <summary>
    /// Coin totals are long, while points and counters are int.
    /// </summary>
    public long total_pf_coin_1;
    public long pf_coin_1;
    public long paid_pf_coin_1;
    public long game_coin_1;
    public long game_coin_2;
    public long colosseo_coin;
    public int union_point;
    public int pvp_point;
    public int action_point_now;
    public int action_point_max;
    public int present_count;
    public int present_count_max;
    public int action_point_add_count;
    public int game_coin_1_add_count;
    /// <summary>
    /// Held as a string, and this class does no time handling.
    /// </summary>
    public string action_point_update = string.Empty;
    public int magic_stone_fund_level_bonus;
}
