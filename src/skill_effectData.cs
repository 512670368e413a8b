/*
 * Describes one effect of a skill. It carries the effect's type and chance, a group index for
 * combined conditions, and minimum and maximum counts. It also says how targets are scoped,
 * filtered by dead status and sorted, along with its attribute, icon, duration, and grade-based
 * corrections to chance and duration. Several fields are string codes whose allowed values are
 * listed in separate text files, and this class does not restrict them to those values. Each value
 * is a serialized private field with a pass-through property.
 */
using System;
using UnityEngine;

[Serializable]
public class skill_effectData
{
	/// ID
    [SerializeField]
    private int id;
	/// スキルID
    [SerializeField]
    private int skill_id;
	/// 表示名(デバッグ用)
    [SerializeField]
    private string name_ja;
	/// タイプ (master_data/misc/skill_effect/type.txt)
    [SerializeField]
    private string type;
	/// 確率(%)
    [SerializeField]
    private int rate;
	/// 複合条件判定の場合のグループ番号。すべての複合条件でただしいときに発動
    [SerializeField]
    private int group_index;
	/// 発動最少数
    [SerializeField]
    private int count_min;
	/// 発動最大数
    [SerializeField]
    private int count_max;
	/// 種類 (master_data/misc/skill_effect/scope.txt)
    [SerializeField]
    private string scope;
	/// 対象の状態 (master_data/misc/skill_effect/dead_status.txt)
    [SerializeField]
    private string dead_status;
	/// 対象選出ソート (master_data/misc/skill_effect/sort.txt)
    [SerializeField]
    private string sort;
	/// 対象選出ソートの並び順 (desc/ase)
    [SerializeField]
    private string order_by;
	/// 属性 (master_data/misc/skill_effect/attribute.txt)
    [SerializeField]
    private string attribute;
	/// 表示アイコン
    [SerializeField]
    private string icon;
	/// 効果時間(s)
    [SerializeField]
    private float effect_time;
	/// グレードレーア確率補正(%)
    [SerializeField]
    private float lvup_rate;
	/// グレードレーア効果時間補正(%)
    [SerializeField]
    private float lvup_effect_time;

	/// <summary>ID</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>スキルID</summary>
	public int SkillId
	{
		get { return skill_id; }
		set { skill_id = value; }
	}
	/// <summary>表示名(デバッグ用)</summary>
	public string NameJa
	{
		get { return name_ja; }
		set { name_ja = value; }
	}
	/// <summary>タイプ (master_data/misc/skill_effect/type.txt)</summary>
	public string Type
	{
		get { return type; }
		set { type = value; }
	}
	/// <summary>確率(%)</summary>
	public int Rate
	{
		// A percentage held as an int, so whole percents only. Nothing here clamps it to the 0–100
		// range.
		get { return rate; }
		set { rate = value; }
	}
	/// <summary>複合条件判定の場合のグループ番号。すべての複合条件でただしいときに発動</summary>
	public int GroupIndex
	{
		// Only the number is stored. This class neither groups rows nor evaluates them together.
		get { return group_index; }
		set { group_index = value; }
	}
	/// <summary>発動最少数</summary>
	public int CountMin
	{
		// CountMin and CountMax are independent ints, and nothing here ensures min <= max.
		get { return count_min; }
		set { count_min = value; }
	}
	/// <summary>発動最大数</summary>
	public int CountMax
	{
		get { return count_max; }
		set { count_max = value; }
	}
	/// <summary>種類 (master_data/misc/skill_effect/scope.txt)</summary>
	public string Scope
	{
		get { return scope; }
		set { scope = value; }
	}
	/// <summary>対象の状態 (master_data/misc/skill_effect/dead_status.txt)</summary>
	public string DeadStatus
	{
		get { return dead_status; }
		set { dead_status = value; }
	}
	/// <summary>対象選出ソート (master_data/misc/skill_effect/sort.txt)</summary>
	public string Sort
	{
		get { return sort; }
		set { sort = value; }
	}
	/// <summary>対象選出ソートの並び順 (desc/ase)</summary>
	public string OrderBy
	{
		// A string code, so the sort direction depends on its exact text. No parsing or default is
		// applied here.
		get { return order_by; }
		set { order_by = value; }
	}
	/// <summary>属性 (master_data/misc/skill_effect/attribute.txt)</summary>
	public string Attribute
	{
		get { return attribute; }
		set { attribute = value; }
	}
	/// <summary>表示アイコン</summary>
	public string Icon
	{
		get { return icon; }
		set { icon = value; }
	}
	/// <summary>効果時間(s)</summary>
	public float EffectTime
	{
		// Held as a float in seconds. Zero or negative values are not rejected here.
		get { return effect_time; }
		set { effect_time = value; }
	}
	/// <summary>グレードレーア確率補正(%)</summary>
	public float LvupRate
	{
		// LvupRate and LvupEffectTime are percentage corrections held as floats. This class does
		// not apply them to Rate or EffectTime.
		get { return lvup_rate; }
		set { lvup_rate = value; }
	}
	/// <summary>グレードレーア効果時間補正(%)</summary>
	public float LvupEffectTime
	{
		get { return lvup_effect_time; }
		set { lvup_effect_time = value; }
	}
}
