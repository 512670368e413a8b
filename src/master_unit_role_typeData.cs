/*
 * Holds one unit role row: an id, a numeric role type, and the display name in Japanese, English
 * and Korean. Each value is a serialized private field behind a pass-through property.
 */
using System;
using UnityEngine;

[Serializable]
public class master_unit_role_typeData
{
	/// id
    [SerializeField]
    private int id;
	/// 役割の種類(1:Dps / 2:Healr / 3:Tanker)
    [SerializeField]
    private int type;
	/// 名称
    [SerializeField]
    private string name_ja;
	/// 名称英
    [SerializeField]
    private string name_en;
	/// 名称韓
    [SerializeField]
    private string name_ko;

	/// <summary>id</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>役割の種類(1:Dps / 2:Healr / 3:Tanker)</summary>
	public int Type
	{
		// Nothing here limits the value to the three listed codes.
		get { return type; }
		set { type = value; }
	}
	/// <summary>名称</summary>
	public string NameJa
	{
		get { return name_ja; }
		set { name_ja = value; }
	}
	/// <summary>名称英</summary>
	public string NameEn
	{
		get { return name_en; }
		set { name_en = value; }
	}
	/// <summary>名称韓</summary>
	public string NameKo
	{
		get { return name_ko; }
		set { name_ko = value; }
	}
}
