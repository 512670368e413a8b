/*
 * Holds one mypage banner: its image, a target scene, a target URL, and start and end times. The
 * times are kept as raw strings, so any parsing and any comparison with the current time must
 * happen in the code that reads them.
 */
using System;
using UnityEngine;

[Serializable]
public class mypage_bannerData
{
	/// ID
    [SerializeField]
    private int id;
	/// 対象のイラスト
    [SerializeField]
    private string img;
	/// 対象のシーン
    [SerializeField]
    private string scene;
	/// 対象のURL
    [SerializeField]
    private string url;
	/// 開始日時
    [SerializeField]
    private string started_at;
	/// 終了日時
    [SerializeField]
    private string finished_at;

	/// <summary>ID</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>対象のイラスト</summary>
	public string Img
	{
		get { return img; }
		set { img = value; }
	}
	/// <summary>対象のシーン</summary>
	public string Scene
	{
		// Either target string may be null or empty, and this class does not choose between the
		// scene and the URL.
		get { return scene; }
		set { scene = value; }
	}
	/// <summary>対象のURL</summary>
	public string URL
	{
		get { return url; }
		set { url = value; }
	}
	/// <summary>開始日時</summary>
	public string StartedAt
	{
		get { return started_at; }
		set { started_at = value; }
	}
	/// <summary>終了日時</summary>
	public string FinishedAt
	{
		get { return finished_at; }
		set { finished_at = value; }
	}
}
