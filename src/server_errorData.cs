/*
 * Holds one server error row: the numeric error code, the message text, what the user should do,
 * and where or why the error arises. The class has no lookup by code; it only stores the values.
 */
using System;
using UnityEngine;

[Serializable]
public class server_errorData
{
	/// ID
    [SerializeField]
    private int id;
	/// エラーコード
    [SerializeField]
    private int error_code;
	/// テキスト
    [SerializeField]
    private string text;
	/// ユーザー対処法
    [SerializeField]
    private string user_action;
	/// エラー発生箇所/原因
    [SerializeField]
    private string error_location;

	/// <summary>ID</summary>
	public int Id
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>エラーコード</summary>
	public int ErrorCode
	{
		// A plain int. Nothing here ensures that codes are unique across rows.
		get { return error_code; }
		set { error_code = value; }
	}
	/// <summary>テキスト</summary>
	public string Text
	{
		get { return text; }
		set { text = value; }
	}
	/// <summary>ユーザー対処法</summary>
	public string UserAction
	{
		get { return user_action; }
		set { user_action = value; }
	}
	/// <summary>エラー発生箇所/原因</summary>
	public string ErrorLocation
	{
		get { return error_location; }
		set { error_location = value; }
	}
}
