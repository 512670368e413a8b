/*
 * Holds one mining fund reward plan, linked to a facility by facility_id. It records a daily
 * reward item and amount, a required pfcoin amount and a count of active days. All values are
 * ints, stored with no checks.
 */
using UnityEngine;

/// <summary>
/// 魔石基金(採掘)報酬データ
/// </summary>
[System.Serializable]
public class master_magic_stone_fund_miningData
{
    [SerializeField]
    int id;
    [SerializeField]
    int facility_id;
    [SerializeField]
    int daily_reward_item_id;
    [SerializeField]
    int daily_reward_item_amount;
    [SerializeField]
    int required_pfcoin_amount;
    /// <summary>
    /// A day count held as an int. A total over the plan is not stored; for example, 30 days at an
    /// amount of 10 gives 300, so callers multiply if they need it.
    /// </summary>
    [SerializeField]
    int active_days;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public int FacilityId
    {
        get { return this.facility_id; }
        set { this.facility_id = value; }
    }

    public int DailyRewardItemId
    {
        get { return this.daily_reward_item_id; }
        set { this.daily_reward_item_id = value; }
    }

    public int DailyRewardItemAmount
    {
        get { return this.daily_reward_item_amount; }
        set { this.daily_reward_item_amount = value; }
    }

    public int RequiredPfcoinAmount
    {
        get { return this.required_pfcoin_amount; }
        set { this.required_pfcoin_amount = value; }
    }

    public int ActiveDays
    {
        get { return this.active_days; }
        set { this.active_days = value; }
    }

}
