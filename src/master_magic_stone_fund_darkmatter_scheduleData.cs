/*
 * Same shape as the alchemy schedule row: an id and two date strings with no parsing. Any window
 * logic, including whether the close follows the open, is done by callers.
 */
using UnityEngine;

/// <summary>
/// 魔石基金(暗黒物質)開催スケジュールデータ
/// </summary>
[System.Serializable]
public class master_magic_stone_fund_darkmatter_scheduleData
{
    [SerializeField]
    int id;
    [SerializeField]
    string open_date;
    [SerializeField]
    string close_date;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public string OpenDate
    {
        get { return this.open_date; }
        set { this.open_date = value; }
    }

    public string CloseDate
    {
        get { return this.close_date; }
        set { this.close_date = value; }
    }

}
