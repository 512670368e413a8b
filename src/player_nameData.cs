/*
 * Holds one player name row: an id and two name strings. Each name is exposed through a property
 * that returns and sets its field directly, with no trimming, length limit or null check.
 */
using System;
using UnityEngine;

[Serializable]
public class player_nameData
{
    [SerializeField]
    private int id;
    [SerializeField]
    private string player_name_01;
    [SerializeField]
    private string player_name_02;


	/// <summary>ID</summary>
    public int ID
	{
		get { return id; }
		set { id = value; }
	}
	/// <summary>名字</summary>
    public string PlayerName01
	{
		get { return player_name_01; }
		set { player_name_01 = value; }
	}
    public string PlayerName02
    {
        get { return player_name_02; }
        set { player_name_02 = value; }
    }
}
