/*
 * Maps a string id to a Japanese text string, both stored and returned unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class skillstringData
{
    [SerializeField]
    private string id;
    [SerializeField]
    private string str_jp;


	/// <summary>ID</summary>
    public string  Id
	{
		get { return id; }
		set { id = value; }
	}
   
	public string StrJp 
	{
		get { return str_jp; }
		set { str_jp = value; }
	}
}
