/*
 * Holds one entry in a unit's attack sequence: the unit, the grade it applies to, the skill type,
 * a mystique number, its position in the order and whether it repeats. Values are serialized
 * private fields, and the properties pass them through unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class master_unit_attack_orderData
{
	/// Id
    [SerializeField]
    private int id;
	/// キャラクターID
    [SerializeField]
    private int unit_id;
	/// グレードID (0の場合はすべてのグレードで使用)
    [SerializeField]
    private int grade_id;
	/// スキルの種類
    [SerializeField]
    private string skill_type;
	/// 神秘スキル番号
    [SerializeField]
    private int unit_mystique_id;
	/// No.
    [SerializeField]
    private int order_number;
	/// 繰り返し (0:単発 / 1:繰り返し)
    [SerializeField]
    private int is_repeatable;

	/// <summary>Id</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>キャラクターID</summary>
	public int UnitId
	{
		get { return unit_id; }
		set { unit_id = value; }
	}
	/// <summary>グレードID (0の場合はすべてのグレードで使用)</summary>
	public int GradeId
	{
		// Grade 0 means every grade, per the note. A lookup for a specific grade therefore has to
		// accept rows with either that grade or 0.
		get { return grade_id; }
		set { grade_id = value; }
	}
	/// <summary>スキルの種類</summary>
	public string SkillType
	{
		get { return skill_type; }
		set { skill_type = value; }
	}
	/// <summary>神秘スキル番号</summary>
	public int UnitMystiqueId
	{
		get { return unit_mystique_id; }
		set { unit_mystique_id = value; }
	}
	/// <summary>No.</summary>
	public int OrderNumber
	{
		get { return order_number; }
		set { order_number = value; }
	}
	/// <summary>繰り返し (0:単発 / 1:繰り返し)</summary>
	public int IsRepeatable
	{
		// An int flag rather than a bool. Only 0 and 1 are described, and nothing here rejects
		// other values.
		get { return is_repeatable; }
		set { is_repeatable = value; }
	}
}
