/*
 * Holds one experience row: an id paired with the experience threshold it requires, stored as a
 * long.
 */
using System;
using UnityEngine;

[Serializable]
public class master_unit_expData
{
	/// id
    [SerializeField]
    private int id;
	/// 必要経験値
    [SerializeField]
    private long threshold_exp;

	/// <summary>id</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>必要経験値</summary>
	public long ThresholdExp
	{
		get { return threshold_exp; }
		set { threshold_exp = value; }
	}
}
