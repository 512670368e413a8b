/*
 * Holds one VIP row: an id, the total paid coin amount tied to that level, and a banner image
 * name. Each is a serialized private field with a pass-through property.
 */
using System;
using UnityEngine;

[Serializable]
public class master_vipData
{
	/// ID
    [SerializeField]
    private int id;
	/// 総課金額(FP)
    [SerializeField]
    private int total_pf_coin_1;
	/// バナー画像
    [SerializeField]
    private string banner_img;

	/// <summary>ID</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>総課金額(FP)</summary>
	public int TotalPfCoin1
	{
		get { return total_pf_coin_1; }
		set { total_pf_coin_1 = value; }
	}
	/// <summary>バナー画像</summary>
	public string BannerImg
	{
		get { return banner_img; }
		set { banner_img = value; }
	}
}
