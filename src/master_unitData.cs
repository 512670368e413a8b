/*
 * Holds one unit master row: identity, class and role references, formation position, skill
 * references, base combat stats with critical base and cap values, an unlock quest and
 * presentation assets. Each value lives in a private field marked [SerializeField], so Unity's
 * serializer reads and writes it under its snake_case field name. A public property with a plain
 * getter and setter exposes each field to game code. The properties do no checks or conversions,
 * so whatever the data source supplies reaches callers unchanged. That includes nulls in the
 * strings and zeros in numbers that were never set.
 */
using System;
using UnityEngine;

/// <summary>
/// [Serializable] lets Unity serialize instances inside lists, arrays or other serialized objects.
/// Renaming any private field changes the name it is stored under, so data saved under the old name
/// would no longer load into it.
/// </summary>
[Serializable]
public class master_unitData
{
	/// Id
    [SerializeField]
    private int id;
	/// Name
    [SerializeField]
    private string name_ja;
	/// 職種ID (MasterDataUnitClassType)
    [SerializeField]
    private int class_id;
	/// 初期グレード
    [SerializeField]
    private int initial_grade;
	/// 配置(F:前衛 / M:マルチ / B:後衛 / BB:ボス)
    [SerializeField]
    private string position;
	/// ポジション表示順(前衛:B>I>G> 中衛:D>E>H> 後衛: A>C>F)
    [SerializeField]
    private int position_order;
	/// 神秘スキルID (MasterDataSkill)
    [SerializeField]
    private int mystery_skill_id;
	/// 基本体力
    [SerializeField]
    private long base_health;
	/// 基礎ストレングス
    [SerializeField]
    private int base_strength;
	/// 基礎インテリジェンス
    [SerializeField]
    private int base_intelligence;
	/// 基礎アジリティ
    [SerializeField]
    private int base_agility;
	/// クリティカル発生率基礎値(%)
    [SerializeField]
    private int base_critical_hit_rate;
	/// クリティカル発生率上限値(%)
    [SerializeField]
    private int upper_limit_critical_hit_rate;
	/// クリティカルダメージ基礎値(倍)
    [SerializeField]
    private int base_critical_damage_rate;
	/// クリティカルダメージ倍率 上限値(倍)
    [SerializeField]
    private int upper_limit_critical_damage_rate;
	/// クリティカル発生低減率基礎値(%)
    [SerializeField]
    private int base_critical_hit_reduction_rate;
	/// クリティカル発生低減率上限値(%)
    [SerializeField]
    private int upper_limit_critical_hit_reduction_rate;
	/// クリティカルダメージ低減率基礎値(倍)
    [SerializeField]
    private int base_critical_damage_reduction_rate;
	/// クリティカルダメージ低減率上限値
    [SerializeField]
    private int upper_limit_critical_damage_reduction_rate;
	/// 基礎命中
    [SerializeField]
    private int base_hit;
	/// 基礎回避
    [SerializeField]
    private int base_evade;
	/// 基礎物理攻撃
    [SerializeField]
    private int base_physical_attack;
	/// 基礎物理防御
    [SerializeField]
    private int base_physical_defence;
	/// 基礎魔法攻撃
    [SerializeField]
    private int base_magical_attack;
	/// 基礎魔法防御
    [SerializeField]
    private int base_magical_defence;
	/// 通常攻撃ID
    [SerializeField]
    private int normal_attack_skill_id;
	/// ユニット役割 (MasterDataUnitRoleType)
    [SerializeField]
    private int unit_role_type_id;
	/// 解放クエスト
    [SerializeField]
    private int release_quest_id;
	/// キャラクターボイス
    [SerializeField]
    private string character_voice;
	/// キャラクター紹介文
    [SerializeField]
    private string character_introduction;
	/// キャラクター立ち絵img
    [SerializeField]
    private string character_img;
	/// 拡張パラメータ
    [SerializeField]
    private string extension_parameters;

	/// <summary>Id</summary>
	public int Id
	{
		// This is the key that other rows refer to. The getter returns the stored field with no
		// lookup or default, so an instance whose id was never set reads as 0.
		get { return id; }
		set { id = value; }
	}
	/// <summary>Name</summary>
	public string NameJa
	{
		get { return name_ja; }
		set { name_ja = value; }
	}
	/// <summary>職種ID (MasterDataUnitClassType)</summary>
	public int ClassId
	{
		// Holds only an integer reference. This class neither resolves it to a class-type row nor
		// checks that such a row exists.
		get { return class_id; }
		set { class_id = value; }
	}
	/// <summary>初期グレード</summary>
	public int InitialGrade
	{
		get { return initial_grade; }
		set { initial_grade = value; }
	}
	/// <summary>配置(F:前衛 / M:マルチ / B:後衛 / BB:ボス)</summary>
	public string Position
	{
		// A free string code rather than an enum. Nothing here restricts it to the listed codes,
		// so an unexpected value passes through to callers unchanged.
		get { return position; }
		set { position = value; }
	}
	/// <summary>ポジション表示順(前衛:B>I>G> 中衛:D>E>H> 後衛: A>C>F)</summary>
	public int PositionOrder
	{
		get { return position_order; }
		set { position_order = value; }
	}
	/// <summary>神秘スキルID (MasterDataSkill)</summary>
	public int MysterySkillId
	{
		// Only the skill id number is kept. The skill row itself is not loaded or validated here.
		get { return mystery_skill_id; }
		set { mystery_skill_id = value; }
	}
	/// <summary>基本体力</summary>
	public long BaseHealth
	{
		// Unlike the other base stats this is a long. Copying it into an int variable needs an
		// explicit cast, and that cast can truncate large values.
		get { return base_health; }
		set { base_health = value; }
	}
	/// <summary>基礎ストレングス</summary>
	public int BaseStrength
	{
		get { return base_strength; }
		set { base_strength = value; }
	}
	/// <summary>基礎インテリジェンス</summary>
	public int BaseIntelligence
	{
		get { return base_intelligence; }
		set { base_intelligence = value; }
	}
	/// <summary>基礎アジリティ</summary>
	public int BaseAgility
	{
		get { return base_agility; }
		set { base_agility = value; }
	}
	/// <summary>クリティカル発生率基礎値(%)</summary>
	public int BaseCriticalHitRate
	{
		// Each critical base value and its upper limit are separate int fields. No property here
		// clamps a base to its limit or enforces base <= limit, so any capping is up to the code
		// that reads them.
		get { return base_critical_hit_rate; }
		set { base_critical_hit_rate = value; }
	}
	/// <summary>クリティカル発生率上限値(%)</summary>
	public int UpperLimitCriticalHitRate
	{
		get { return upper_limit_critical_hit_rate; }
		set { upper_limit_critical_hit_rate = value; }
	}
	/// <summary>クリティカルダメージ基礎値(倍)</summary>
	public int BaseCriticalDamageRate
	{
		// Held as an int, so it carries whole numbers only. No scaling into a fractional
		// multiplier happens in this class.
		get { return base_critical_damage_rate; }
		set { base_critical_damage_rate = value; }
	}
	/// <summary>クリティカルダメージ倍率 上限値(倍)</summary>
	public int UpperLimitCriticalDamageRate
	{
		get { return upper_limit_critical_damage_rate; }
		set { upper_limit_critical_damage_rate = value; }
	}
	/// <summary>クリティカル発生低減率基礎値(%)</summary>
	public int BaseCriticalHitReductionRate
	{
		get { return base_critical_hit_reduction_rate; }
		set { base_critical_hit_reduction_rate = value; }
	}
	/// <summary>クリティカル発生低減率上限値(%)</summary>
	public int UpperLimitCriticalHitReductionRate
	{
		get { return upper_limit_critical_hit_reduction_rate; }
		set { upper_limit_critical_hit_reduction_rate = value; }
	}
	/// <summary>クリティカルダメージ低減率基礎値(倍)</summary>
	public int BaseCriticalDamageReductionRate
	{
		get { return base_critical_damage_reduction_rate; }
		set { base_critical_damage_reduction_rate = value; }
	}
	/// <summary>クリティカルダメージ低減率上限値</summary>
	public int UpperLimitCriticalDamageReductionRate
	{
		get { return upper_limit_critical_damage_reduction_rate; }
		set { upper_limit_critical_damage_reduction_rate = value; }
	}
	/// <summary>基礎命中</summary>
	public int BaseHit
	{
		get { return base_hit; }
		set { base_hit = value; }
	}
	/// <summary>基礎回避</summary>
	public int BaseEvade
	{
		get { return base_evade; }
		set { base_evade = value; }
	}
	/// <summary>基礎物理攻撃</summary>
	public int BasePhysicalAttack
	{
		get { return base_physical_attack; }
		set { base_physical_attack = value; }
	}
	/// <summary>基礎物理防御</summary>
	public int BasePhysicalDefence
	{
		get { return base_physical_defence; }
		set { base_physical_defence = value; }
	}
	/// <summary>基礎魔法攻撃</summary>
	public int BaseMagicalAttack
	{
		get { return base_magical_attack; }
		set { base_magical_attack = value; }
	}
	/// <summary>基礎魔法防御</summary>
	public int BaseMagicalDefence
	{
		get { return base_magical_defence; }
		set { base_magical_defence = value; }
	}
	/// <summary>通常攻撃ID</summary>
	public int NormalAttackSkillId
	{
		// Like MysterySkillId, this is a bare skill id with no lookup or existence check.
		get { return normal_attack_skill_id; }
		set { normal_attack_skill_id = value; }
	}
	/// <summary>ユニット役割 (MasterDataUnitRoleType)</summary>
	public int UnitRoleTypeId
	{
		// A numeric role reference. It is passed through as is, with no check that the role
		// exists.
		get { return unit_role_type_id; }
		set { unit_role_type_id = value; }
	}
	/// <summary>解放クエスト</summary>
	public int ReleaseQuestId
	{
		// A bare quest id. This class does not track whether that quest is cleared.
		get { return release_quest_id; }
		set { release_quest_id = value; }
	}
	/// <summary>キャラクターボイス</summary>
	public string CharacterVoice
	{
		// The voice, introduction and image values are plain strings. This class does not load or
		// validate the assets or text they name.
		get { return character_voice; }
		set { character_voice = value; }
	}
	/// <summary>キャラクター紹介文</summary>
	public string CharacterIntroduction
	{
		get { return character_introduction; }
		set { character_introduction = value; }
	}
	/// <summary>キャラクター立ち絵img</summary>
	public string CharacterImg
	{
		get { return character_img; }
		set { character_img = value; }
	}
	/// <summary>拡張パラメータ</summary>
	public string ExtensionParameters
	{
		// Kept as one raw string. Nothing here parses it, so its format is defined only by
		// whatever reads it.
		get { return extension_parameters; }
		set { extension_parameters = value; }
	}
}
