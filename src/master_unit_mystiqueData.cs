/*
 * Links a unit to one of its mystique skills, with a number that orders that skill among the
 * unit's entries. The class only stores the id and the three references and passes them through
 * its properties unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class master_unit_mystiqueData
{
	/// ID
    [SerializeField]
    private int id;
	/// キャラクターID
    [SerializeField]
    private int unit_id;
	/// スキルID
    [SerializeField]
    private int skill_id;
	/// No.
    [SerializeField]
    private int number;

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
	/// <summary>スキルID</summary>
	public int SkillId
	{
		get { return skill_id; }
		set { skill_id = value; }
	}
	/// <summary>No.</summary>
	public int Number
	{
		get { return number; }
		set { number = value; }
	}
}
