/*
 * Holds one ranking reward row for an auction gacha: a reward item and amount, tied to a gacha id
 * and to a rank band given by upper_limit_rank and lower_limit_rank. The class only stores these
 * values. It does not check that a band is ordered, or that the bands for one gacha do not
 * overlap.
 */
using UnityEngine;

/// <summary>
/// オークションガチャランキング報酬詳細データ
/// </summary>
[System.Serializable]
public class master_gacha_auction_ranking_reward_detailData
{
    [SerializeField]
    int id;
    [SerializeField]
    int gacha_id;
    [SerializeField]
    int reward_item_id;
    [SerializeField]
    int reward_item_amount;
    /// <summary>
    /// Which bound is numerically smaller is not fixed here, so a lookup should test a rank against
    /// both ends.
    /// </summary>
    [SerializeField]
    int upper_limit_rank;
    [SerializeField]
    int lower_limit_rank;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public int GachaId
    {
        get { return this.gacha_id; }
        set { this.gacha_id = value; }
    }

    public int RewardItemId
    {
        get { return this.reward_item_id; }
        set { this.reward_item_id = value; }
    }

    public int RewardItemAmount
    {
        get { return this.reward_item_amount; }
        set { this.reward_item_amount = value; }
    }

    public int UpperLimitRank
    {
        get { return this.upper_limit_rank; }
        set { this.upper_limit_rank = value; }
    }

    public int LowerLimitRank
    {
        get { return this.lower_limit_rank; }
        set { this.lower_limit_rank = value; }
    }

}
