/*
 * Holds one mission record: its period type, its group by mission_group_id, a target id and
 * threshold, an optional parent mission, release and time fields, a publish flag and a sort order.
 * Times stay as strings and is_published stays an int. Parsing, visibility and ordering rules are
 * therefore left to callers, and nothing here checks them.
 */
using UnityEngine;

/// <summary>
/// ミッション一覧データ
/// </summary>
[System.Serializable]
public class master_missionData
{
    [SerializeField]
    int id;
    [SerializeField]
    string period_type;
    [SerializeField]
    int mission_group_id;
    [SerializeField]
    int specified_id;
    /// <summary>
    /// The int stored as the target. master_mission_groupData carries a comparison_operator string,
    /// but this class does not link to it or decide how progress is compared.
    /// </summary>
    [SerializeField]
    int threshold_number;
    /// <summary>
    /// Refers to another mission record by id. This class does not resolve the link.
    /// </summary>
    [SerializeField]
    int parent_mission_id;
    [SerializeField]
    string release_type;
    /// <summary>
    /// The three time strings are kept without parsing or any check on their order.
    /// </summary>
    [SerializeField]
    string started_at;
    [SerializeField]
    string finished_at;
    [SerializeField]
    string closed_at;
    [SerializeField]
    int is_published;
    /// <summary>
    /// A sort key only. When values are equal, the order depends on whatever sort the callers use.
    /// </summary>
    [SerializeField]
    int order_num;
    [SerializeField]
    string description;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public string PeriodType
    {
        get { return this.period_type; }
        set { this.period_type = value; }
    }

    public int MissionGroupId
    {
        get { return this.mission_group_id; }
        set { this.mission_group_id = value; }
    }

    public int SpecifiedId
    {
        get { return this.specified_id; }
        set { this.specified_id = value; }
    }

    public int ThresholdNumber
    {
        get { return this.threshold_number; }
        set { this.threshold_number = value; }
    }

    public int ParentMissionId
    {
        get { return this.parent_mission_id; }
        set { this.parent_mission_id = value; }
    }

    public string ReleaseType
    {
        get { return this.release_type; }
        set { this.release_type = value; }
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

    public string ClosedAt
    {
        get { return this.closed_at; }
        set { this.closed_at = value; }
    }

    public int IsPublished
    {
        get { return this.is_published; }
        set { this.is_published = value; }
    }

    public int OrderNum
    {
        get { return this.order_num; }
        set { this.order_num = value; }
    }

    public string Description
    {
        get { return this.description; }
        set { this.description = value; }
    }

}
