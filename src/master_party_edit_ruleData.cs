/*
 * Represents one party editing rule for a quest, identified by quest_id. It holds a type string,
 * unit and tag ids, a rule name and three int limits for level, grade and powerup. The class only
 * stores these values. Applying the rule, and deciding which fields a given type uses, is left to
 * callers.
 */
using UnityEngine;

/// <summary>
/// パーティ編成制限ルールデータ
/// </summary>
[System.Serializable]
public class master_party_edit_ruleData
{
    [SerializeField]
    int id;
    [SerializeField]
    int quest_id;
    [SerializeField]
    string type;
    [SerializeField]
    int unit_id;
    [SerializeField]
    int tag_id;
    [SerializeField]
    string rule_name;
    /// <summary>
    /// These three ints carry no direction here; this class does not say whether each is a minimum
    /// or a maximum.
    /// </summary>
    [SerializeField]
    int unit_level;
    [SerializeField]
    int unit_grade;
    [SerializeField]
    int unit_powerup;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public int QuestId
    {
        get { return this.quest_id; }
        set { this.quest_id = value; }
    }

    public string Type
    {
        get { return this.type; }
        set { this.type = value; }
    }

    public int UnitId
    {
        get { return this.unit_id; }
        set { this.unit_id = value; }
    }

    public int TagId
    {
        get { return this.tag_id; }
        set { this.tag_id = value; }
    }

    public string RuleName
    {
        get { return this.rule_name; }
        set { this.rule_name = value; }
    }

    public int UnitLevel
    {
        get { return this.unit_level; }
        set { this.unit_level = value; }
    }

    public int UnitGrade
    {
        get { return this.unit_grade; }
        set { this.unit_grade = value; }
    }

    public int UnitPowerup
    {
        get { return this.unit_powerup; }
        set { this.unit_powerup = value; }
    }

}
