/*
 * Serializable player unit with level, class, grade, power, fealty, six skill id and level pairs,
 * and an embedded MasterUnit.
 */
using System;

[Serializable]
public class PlayerUnit
{
    public int id;
    public long player_id;
    public int unit_id;
    public int level;
    public int class_id;
    /// <summary>
    /// grade, sub_grade and power_level start at 1 rather than 0 when no value is supplied.
    /// </summary>
    public int grade = 1;
    public int sub_grade = 1;
    public int power_level = 1;
    public int exp;
    public int total_power;
    public int fealty;
    public int proposed_threshold;
    /// <summary>
    /// Deck ids are held together in one string.
    /// </summary>
    public string player_deck_ids = string.Empty;
    public string last_fealty_up_time = string.Empty;
    /// <summary>
    /// skill_id_N and level_N share the same index N, which runs from 0 to 5.
    /// </summary>
    public int skill_id_0;
    public int skill_id_1;
    public int skill_id_2;
    public int skill_id_3;
    public int skill_id_4;
    public int skill_id_5;
    public int level_0;
    public int level_1;
    public int level_2;
    public int level_3;
    public int level_4;
    public int level_5;
    public int npc_id;
    public string created = string.Empty;
    public string modified = string.Empty;
    public MasterUnit master_unit;
}
