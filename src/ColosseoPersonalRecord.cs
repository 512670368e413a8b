/*
 * A serializable record of one entry against a target player: the player's id, name, rank, total
 * power and level, a recommended unit id and a numeric status.
 */
using System;

[Serializable]
public class ColosseoPersonalRecord
{
    public int id;
    public int target_player_id;
    /// <summary>
    /// Defaults to empty, so an unset name reads as "" rather than null.
    /// </summary>
    public string target_player_name = string.Empty;
    public int target_player_rank;
    public int target_player_total_power;
    public int target_player_level;
    public int target_recommend_unit_id;
    public int status;
}
