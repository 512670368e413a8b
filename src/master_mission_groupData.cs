/*
 * Describes one mission group: a name, a scene type, a master table name and a content id, a
 * comparison operator and a count pattern. All of these are kept as raw strings or ints. The class
 * applies none of them; interpreting comparison_operator and count_pattern happens outside this
 * class.
 */
using UnityEngine;

/// <summary>
/// ミッショングループ一覧データ
/// </summary>
[System.Serializable]
public class master_mission_groupData
{
    [SerializeField]
    int id;
    [SerializeField]
    string name;
    [SerializeField]
    string scene_type;
    /// <summary>
    /// Free text paired with master_content_id, a plain int. Nothing here checks either one against
    /// real data.
    /// </summary>
    [SerializeField]
    string specified_master;
    [SerializeField]
    int master_content_id;
    [SerializeField]
    string comparison_operator;
    [SerializeField]
    string count_pattern;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public string SceneType
    {
        get { return this.scene_type; }
        set { this.scene_type = value; }
    }

    public string SpecifiedMaster
    {
        get { return this.specified_master; }
        set { this.specified_master = value; }
    }

    public int MasterContentId
    {
        get { return this.master_content_id; }
        set { this.master_content_id = value; }
    }

    public string ComparisonOperator
    {
        get { return this.comparison_operator; }
        set { this.comparison_operator = value; }
    }

    public string CountPattern
    {
        get { return this.count_pattern; }
        set { this.count_pattern = value; }
    }

}
