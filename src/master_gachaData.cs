/*
 * Carries one gacha definition as serializable fields behind pass-through properties. Several
 * values are left in raw form: is_continuous_only is an int rather than a bool, and started_at and
 * finished_at are strings. Callers must interpret and parse them, since nothing here does. The
 * field names must stay unchanged, because Unity's serializer matches data to fields by name.
 */
using UnityEngine;

/// <summary>
/// ガチャ一覧データ
/// </summary>
[System.Serializable]
public class master_gachaData
{
    [SerializeField]
    int id;
    [SerializeField]
    string title;
    [SerializeField]
    string gacha_type;
    [SerializeField]
    int order_number;
    [SerializeField]
    int limit_count;
    /// <summary>
    /// An int, not a bool, and this class does not restrict it to 0 and 1. Any caller testing it
    /// decides how other values count.
    /// </summary>
    [SerializeField]
    int is_continuous_only;
    [SerializeField]
    int daily_free_count;
    [SerializeField]
    int free_waiting_time;
    [SerializeField]
    int use_amount;
    [SerializeField]
    int use_item_id;
    /// <summary>
    /// The continuous reward is split into a type string, an id and an amount. These are three
    /// independent fields, with no check that they are filled together.
    /// </summary>
    [SerializeField]
    string gacha_continuous_reward_type;
    [SerializeField]
    int gacha_continuous_reward_id;
    [SerializeField]
    int gacha_continuous_reward_amount;
    /// <summary>
    /// A whole-number value with no range applied here, so any discount arithmetic and its bounds
    /// live in the callers.
    /// </summary>
    [SerializeField]
    int continuous_discount_rate;
    [SerializeField]
    string sales_point_text;
    /// <summary>
    /// Kept as raw text with no parsing or format check. Comparing these strings directly orders
    /// times correctly only if every value uses one fixed-width format.
    /// </summary>
    [SerializeField]
    string started_at;
    [SerializeField]
    string finished_at;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public string Title
    {
        get { return this.title; }
        set { this.title = value; }
    }

    public string GachaType
    {
        get { return this.gacha_type; }
        set { this.gacha_type = value; }
    }

    public int OrderNumber
    {
        get { return this.order_number; }
        set { this.order_number = value; }
    }

    public int LimitCount
    {
        get { return this.limit_count; }
        set { this.limit_count = value; }
    }

    public int IsContinuousOnly
    {
        get { return this.is_continuous_only; }
        set { this.is_continuous_only = value; }
    }

    public int DailyFreeCount
    {
        get { return this.daily_free_count; }
        set { this.daily_free_count = value; }
    }

    public int FreeWaitingTime
    {
        get { return this.free_waiting_time; }
        set { this.free_waiting_time = value; }
    }

    public int UseAmount
    {
        get { return this.use_amount; }
        set { this.use_amount = value; }
    }

    public int UseItemId
    {
        get { return this.use_item_id; }
        set { this.use_item_id = value; }
    }

    public string GachaContinuousRewardType
    {
        get { return this.gacha_continuous_reward_type; }
        set { this.gacha_continuous_reward_type = value; }
    }

    public int GachaContinuousRewardId
    {
        get { return this.gacha_continuous_reward_id; }
        set { this.gacha_continuous_reward_id = value; }
    }

    public int GachaContinuousRewardAmount
    {
        get { return this.gacha_continuous_reward_amount; }
        set { this.gacha_continuous_reward_amount = value; }
    }

    public int ContinuousDiscountRate
    {
        get { return this.continuous_discount_rate; }
        set { this.continuous_discount_rate = value; }
    }

    public string SalesPointText
    {
        get { return this.sales_point_text; }
        set { this.sales_point_text = value; }
    }

    public string StartedAt
    {
        get { return this.started_at; }
        set { this.started_at = value; }
    }

    public string FinishedAt
    {
        get { return this.finished_at; }
        set { this.finished_at = value; }
    }

}
