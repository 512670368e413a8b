/*
 * Stores one grade step. It pairs grade_number with sub_grade_number and adds display names in two
 * languages, a colour string, a growth factor and two fragment counts. The class keeps values as
 * given and does not tie total_fragment_count to a running sum of next_fragment_count across rows.
 * Any such relation must already hold in the data.
 */
using UnityEngine;

/// <summary>
/// 昇格情報データ
/// </summary>
[System.Serializable]
public class master_gradeData
{
    [SerializeField]
    int id;
    [SerializeField]
    int grade_number;
    [SerializeField]
    int sub_grade_number;
    [SerializeField]
    string sub_grade_color;
    [SerializeField]
    string name_en;
    [SerializeField]
    string name_ja;
    /// <summary>
    /// Stored as a float that this class neither clamps nor defaults, so an instance where it was
    /// never set returns 0.
    /// </summary>
    [SerializeField]
    float growth_factor;
    [SerializeField]
    int next_fragment_count;
    [SerializeField]
    int total_fragment_count;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public int GradeNumber
    {
        get { return this.grade_number; }
        set { this.grade_number = value; }
    }

    public int SubGradeNumber
    {
        get { return this.sub_grade_number; }
        set { this.sub_grade_number = value; }
    }

    public string SubGradeColor
    {
        get { return this.sub_grade_color; }
        set { this.sub_grade_color = value; }
    }

    public string NameEn
    {
        get { return this.name_en; }
        set { this.name_en = value; }
    }

    public string NameJa
    {
        get { return this.name_ja; }
        set { this.name_ja = value; }
    }

    public float GrowthFactor
    {
        get { return this.growth_factor; }
        set { this.growth_factor = value; }
    }

    public int NextFragmentCount
    {
        get { return this.next_fragment_count; }
        set { this.next_fragment_count = value; }
    }

    public int TotalFragmentCount
    {
        get { return this.total_fragment_count; }
        set { this.total_fragment_count = value; }
    }

}
