/*
 * Assigns one tag to one unit under its own row id, so a unit with several tags has several rows.
 * The class just stores and returns the three ints.
 */
using System;
using UnityEngine;

[Serializable]
public class master_unit_tagData
{
	/// id
    [SerializeField]
    private int id;
	/// タグID
    [SerializeField]
    private int tag_id;
	/// キャラクターID
    [SerializeField]
    private int unit_id;

	/// <summary>id</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>タグID</summary>
	public int TagId
	{
		get { return tag_id; }
		set { tag_id = value; }
	}
	/// <summary>キャラクターID</summary>
	public int UnitId
	{
		get { return unit_id; }
		set { unit_id = value; }
	}
}
