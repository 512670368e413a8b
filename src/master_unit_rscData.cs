/*
 * Describes how a unit's animation resource is shown: the folder name, an index inside that
 * animation set, a display width and height, and names in three languages. Unlike the other tables
 * here, its id is a long.
 */
using System;
using UnityEngine;

[Serializable]
public class master_unit_rscData
{
	/// ID
    [SerializeField]
    private long id;
	/// アニメーションフォルダ名
    [SerializeField]
    private string resource;
	/// アニメーションengagement.objのindex
    [SerializeField]
    private int animation_index;
	/// 表示サイズ横方向
    [SerializeField]
    private float size_width;
	/// 表示サイズ縦方向
    [SerializeField]
    private float size_height;
	/// 名称
    [SerializeField]
    private string name_ja;
	/// 名称韓
    [SerializeField]
    private string name_ko;
	/// 名称英
    [SerializeField]
    private string name_en;

	/// <summary>ID</summary>
	public long Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>アニメーションフォルダ名</summary>
	public string Resource
	{
		get { return resource; }
		set { resource = value; }
	}
	/// <summary>アニメーションengagement.objのindex</summary>
	public int AnimationIndex
	{
		// An index into the named resource. This class does not check it against the number of
		// entries there.
		get { return animation_index; }
		set { animation_index = value; }
	}
	/// <summary>表示サイズ横方向</summary>
	public float SizeWidth
	{
		// Width and height are floats, and nothing here rejects zero or negative sizes.
		get { return size_width; }
		set { size_width = value; }
	}
	/// <summary>表示サイズ縦方向</summary>
	public float SizeHeight
	{
		get { return size_height; }
		set { size_height = value; }
	}
	/// <summary>名称</summary>
	public string NameJa
	{
		get { return name_ja; }
		set { name_ja = value; }
	}
	/// <summary>名称韓</summary>
	public string NameKo
	{
		get { return name_ko; }
		set { name_ko = value; }
	}
	/// <summary>名称英</summary>
	public string NameEn
	{
		get { return name_en; }
		set { name_en = value; }
	}
}
