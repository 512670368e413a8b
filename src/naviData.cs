using System;
using UnityEngine;

/// <summary>
/// One guide hint. It is shown when the player is on Scene, and it points toward Next.
/// </summary>
[Serializable]
public class naviData
{
	/// ID
    [SerializeField]
    private int id;
	/// 優先順（若い順）
    [SerializeField]
    private int order;
	/// ナビ表示テキスト
    [SerializeField]
    private string text;
	/// 条件となるシーン
    [SerializeField]
    private string scene;
	/// 条件となるシーンに対して遷移するシーン
    [SerializeField]
    private string next;
	/// 表示回数制限（毎回表示は no = 1、条件成立１回のみ表示はyes = 0）
    [SerializeField]
    private string once;
	/// 操作の対象（集合 = “team”、ガチャ = “gacha”、クエスト = “area”、ストア = “store”、自由に移動 = “free”）
    [SerializeField]
    private string type;
	/// 個数
    [SerializeField]
    private int num;
	/// 開始日
    [SerializeField]
    private string started_at;
	/// 終了日
    [SerializeField]
    private string finished_at;

	/// <summary>ID</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>優先順（若い順）</summary>
	public int Order
	{
		// A lower order means a higher priority.
		get { return order; }
		set { order = value; }
	}
	/// <summary>ナビ表示テキスト</summary>
	public string Text
	{
		get { return text; }
		set { text = value; }
	}
	/// <summary>条件となるシーン</summary>
	public string Scene
	{
		get { return scene; }
		set { scene = value; }
	}
	/// <summary>条件となるシーンに対して遷移するシーン</summary>
	public string Next
	{
		get { return next; }
		set { next = value; }
	}
	/// <summary>表示回数制限（毎回表示は no = 1、条件成立１回のみ表示はyes = 0）</summary>
	public string Once
	{
		// Once is the string "yes" or "no", not a bool. Per its comment, "no" shows the hint every
		// time and "yes" shows it only once.
		get { return once; }
		set { once = value; }
	}
	/// <summary>操作の対象（集合 = “team”、ガチャ = “gacha”、クエスト = “area”、ストア = “store”、自由に移動 = “free”）</summary>
	public string Type
	{
		// Type has to be one of the quoted keywords in its comment, and matching is by string.
		get { return type; }
		set { type = value; }
	}
	/// <summary>個数</summary>
	public int Num
	{
		get { return num; }
		set { num = value; }
	}
	/// <summary>開始日</summary>
	public string StartedAt
	{
		get { return started_at; }
		set { started_at = value; }
	}
	/// <summary>終了日</summary>
	public string FinishedAt
	{
		get { return finished_at; }
		set { finished_at = value; }
	}
}
