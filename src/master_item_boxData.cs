/*
 * Holds one row of an item box table: a box item, an item it can yield, a weight ratio and a
 * min_level to max_level range. The class only stores these values and does not check that
 * min_level is at most max_level.
 */
using UnityEngine;

/// <summary>
/// アイテム分解テーブルデータ
/// </summary>
[System.Serializable]
public class master_item_boxData
{
    [SerializeField]
    int id;
    [SerializeField]
    int box_item_id;
    [SerializeField]
    int item_id;
    /// <summary>
    /// A relative int weight. Its share depends on the other rows that have the same box_item_id.
    /// </summary>
    [SerializeField]
    int ratio;
    [SerializeField]
    int min_level;
    [SerializeField]
    int max_level;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public int BoxItemId
    {
        get { return this.box_item_id; }
        set { this.box_item_id = value; }
    }

    public int ItemId
    {
        get { return this.item_id; }
        set { this.item_id = value; }
    }

    public int Ratio
    {
        get { return this.ratio; }
        set { this.ratio = value; }
    }

    public int MinLevel
    {
        get { return this.min_level; }
        set { this.min_level = value; }
    }

    public int MaxLevel
    {
        get { return this.max_level; }
        set { this.max_level = value; }
    }

}
