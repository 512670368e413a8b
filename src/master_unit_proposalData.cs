/*
 * Holds one proposal a unit can make once a fealty threshold is reached. It carries the proposal
 * type, either a target facility with a level increase percentage or a target quest, and the
 * introduction text, spoken line and voice that go with it. Values are serialized from private
 * fields and exposed without checks.
 */
using System;
using UnityEngine;

[Serializable]
public class master_unit_proposalData
{
	/// ID
    [SerializeField]
    private int id;
	/// キャラクターID
    [SerializeField]
    private int unit_id;
	/// 解放に必要な信頼度
    [SerializeField]
    private int fealty_point_threshold;
	/// 申し出の種類
    [SerializeField]
    private string type;
	/// 対象の施設(施設以外はnull)
    [SerializeField]
    private int facility_id;
	/// 施設のレベルアップ量(%)
    [SerializeField]
    private int facility_add_level;
	/// 対象のクエスト(クエスト以外はnull)
    [SerializeField]
    private int quest_id;
	/// 紹介文
    [SerializeField]
    private string character_introduction;
	/// 申し出時セリフ
    [SerializeField]
    private string character_speak;
	/// 申し出時ボイス
    [SerializeField]
    private string character_speak_voice;

	/// <summary>ID</summary>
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
	/// <summary>解放に必要な信頼度</summary>
	public int FealtyPointThreshold
	{
		// Only the threshold is stored. The class keeps no current fealty value and makes no
		// comparison against it.
		get { return fealty_point_threshold; }
		set { fealty_point_threshold = value; }
	}
	/// <summary>申し出の種類</summary>
	public string Type
	{
		// A free string. Whether FacilityId with FacilityAddLevel or QuestId applies depends on
		// it, but this class does not enforce that pairing.
		get { return type; }
		set { type = value; }
	}
	/// <summary>対象の施設(施設以外はnull)</summary>
	public int FacilityId
	{
		get { return facility_id; }
		set { facility_id = value; }
	}
	/// <summary>施設のレベルアップ量(%)</summary>
	public int FacilityAddLevel
	{
		// A percentage held as an int, so whole percents only.
		get { return facility_add_level; }
		set { facility_add_level = value; }
	}
	/// <summary>対象のクエスト(クエスト以外はnull)</summary>
	public int QuestId
	{
		get { return quest_id; }
		set { quest_id = value; }
	}
	/// <summary>紹介文</summary>
	public string CharacterIntroduction
	{
		get { return character_introduction; }
		set { character_introduction = value; }
	}
	/// <summary>申し出時セリフ</summary>
	public string CharacterSpeak
	{
		get { return character_speak; }
		set { character_speak = value; }
	}
	/// <summary>申し出時ボイス</summary>
	public string CharacterSpeakVoice
	{
		get { return character_speak_voice; }
		set { character_speak_voice = value; }
	}
}
