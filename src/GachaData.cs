/*
 * Serializable gacha descriptions and draw results. GachaData holds a gacha's costs, free-draw
 * counts and cool time, reward and discount settings, schedule strings, rank progress and a
 * PlayerMissionData list. GachaResult sorts the drawn entries into separate item, unit and
 * equipment lists, and each entry carries a provision value.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GachaData
{
    public int id;
    public string title;
    public string gacha_type;
    public int limit_count;
    public int is_continuous_only;
    public int daily_free_count;
    public int free_waiting_time;
    public int use_amount;
    public int use_item_id;
    public string continuous_reward_type;
    public int continuous_reward_id;
    public int continuous_reward_amount;
    public int continuous_discount_rate;
    public string sales_point_text;
    /// <summary>
    /// Start and finish times stay raw strings, and this class does no parsing of them.
    /// </summary>
    public string started_at;
    public string finished_at;
    public int free_num;
    public string free_cool_time;
    public int num;
    /// <summary>
    /// A single string rather than a list of ids.
    /// </summary>
    public string pick_up_contents_ids;
    public int rank;
    public int rank_value;
    public int next_rank_value;
    /// <summary>
    /// Has no initializer, so it is null until assigned.
    /// </summary>
    public List<PlayerMissionData> missionList;
    public string created = string.Empty;
    public string modified = string.Empty;
}

[Serializable]
public class GachaResult
{
    /// <summary>
    /// None of the three lists is initialized, so a kind with nothing assigned stays null rather
    /// than empty.
    /// </summary>
    public List<GachaItem> item;
    public List<GachaUnit> unit;
    public List<GachaEquipment> equipment;
}

/// <summary>
/// Besides item_id and count, an item entry also carries unit and grade fields.
/// </summary>
[Serializable]
public class GachaItem
{
    public int item_id;
    public int count;
    public float provision;
    public int unit_id;
    public int grade;
    public int sub_grade;
}

[Serializable]
public class GachaUnit
{
    public int unit_id;
    public int grade;
    public int sub_grade;
    public float provision;
}

[Serializable]
public class GachaEquipment
{
    public int equipment_id;
    public string effect_type;
    public float effect_value;
    public float provision;
    public int rarity;
}
