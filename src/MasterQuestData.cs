/*
 * Serializable quest definition: its type and name, a daily limit, an elixir cost, the required
 * level and quest, chapter and area numbers, a holding status for each weekday, player exp, and
 * start and end times.
 */
using System;

[Serializable]
public class MasterQuestData
{
    public int id;
    public string type = string.Empty;
    public string name = string.Empty;
    public int daily_limit_count;
    public int necessary_elixir;
    public int required_player_level;
    public int required_quest_id;
    public int chapter_id;
    public int area_no;
    /// <summary>
    /// There is one string for each weekday from Sunday to Saturday, and each defaults to empty
    /// rather than null.
    /// </summary>
    public string holding_status_sunday = string.Empty;
    public string holding_status_monday = string.Empty;
    public string holding_status_tuesday = string.Empty;
    public string holding_status_wednesday = string.Empty;
    public string holding_status_thursday = string.Empty;
    public string holding_status_friday = string.Empty;
    public string holding_status_saturday = string.Empty;
    public int player_exp;
    public string start_at = string.Empty;
    public string end_at = string.Empty;
    public string created = string.Empty;
    public string modified = string.Empty;
}
