/*
 * Holds one wave of a quest: which quest it belongs to, the wave's number within that quest, the
 * enemy group it uses and the scene name for its background. Values are serialized private fields
 * exposed through properties that return them unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class master_waveData
{
	/// クエストウェーブID
    [SerializeField]
    private int id;
	/// Id
    [SerializeField]
    private int quest_id;
	/// ウェーブ番号
    [SerializeField]
    private int wave_number;
	/// エネミーグループID
    [SerializeField]
    private int enemy_groupe_id;
	/// 背景シーン名
    [SerializeField]
    private string scene_name;

	/// <summary>クエストウェーブID</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>Id</summary>
	public int QuestId
	{
		get { return quest_id; }
		set { quest_id = value; }
	}
	/// <summary>ウェーブ番号</summary>
	public int WaveNumber
	{
		// Nothing here checks that wave numbers within one quest are unique or contiguous.
		get { return wave_number; }
		set { wave_number = value; }
	}
	/// <summary>エネミーグループID</summary>
	public int EnemyGroupeId
	{
		get { return enemy_groupe_id; }
		set { enemy_groupe_id = value; }
	}
	/// <summary>背景シーン名</summary>
	public string SceneName
	{
		get { return scene_name; }
		set { scene_name = value; }
	}
}
