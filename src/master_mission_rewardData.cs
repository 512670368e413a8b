/*
 * Holds one mission reward row, keyed to its mission by mission_id. It names a contents type and
 * id, an amount, a unit grade id and an order number. Several rows can share one mission_id.
 * order_num is the only ordering value, and this class does no sorting.
 */
using UnityEngine;

/// <summary>
/// ミッション報酬一覧データ
/// </summary>
[System.Serializable]
public class master_mission_rewardData
{
    [SerializeField]
    int id;
    [SerializeField]
    int mission_id;
    /// <summary>
    /// Free text that the class does not check against contents_id or unit_grade_id.
    /// </summary>
    [SerializeField]
    string contents_type;
    [SerializeField]
    int contents_id;
    [SerializeField]
    int amount;
    [SerializeField]
    int unit_grade_id;
    [SerializeField]
    int order_num;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public int MissionId
    {
        get { return this.mission_id; }
        set { this.mission_id = value; }
    }

    public string ContentsType
    {
        get { return this.contents_type; }
        set { this.contents_type = value; }
    }

    public int ContentsId
    {
        get { return this.contents_id; }
        set { this.contents_id = value; }
    }

    public int Amount
    {
        get { return this.amount; }
        set { this.amount = value; }
    }

    public int UnitGradeId
    {
        get { return this.unit_grade_id; }
        set { this.unit_grade_id = value; }
    }

    public int OrderNum
    {
        get { return this.order_num; }
        set { this.order_num = value; }
    }

}
