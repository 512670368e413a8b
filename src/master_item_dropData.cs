/*
 * Represents one drop entry tied to a wave by wave_id. It names an item or equipment, an int
 * drop_rate, a treasure box type string, a min_count to max_count range and two float crown rates.
 * All values pass through unchanged. Range order, rate scale and which id is set are not checked
 * here.
 */
using UnityEngine;

/// <summary>
/// アイテムドロップデータ
/// </summary>
[System.Serializable]
public class master_item_dropData
{
    [SerializeField]
    int id;
    [SerializeField]
    int wave_id;
    [SerializeField]
    int item_id;
    [SerializeField]
    int equipment_id;
    /// <summary>
    /// An int, while the crown rates below are floats. This class does not define the scale of
    /// either kind of rate.
    /// </summary>
    [SerializeField]
    int drop_rate;
    [SerializeField]
    string treasure_box_type;
    /// <summary>
    /// Nothing here requires min_count to be at most max_count. A caller drawing a count between
    /// them should handle a reversed pair. An equal pair, such as 3 and 3, gives a fixed count.
    /// </summary>
    [SerializeField]
    int min_count;
    [SerializeField]
    int max_count;
    [SerializeField]
    float gold_crown_rate;
    [SerializeField]
    float silver_crown_rate;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public int WaveId
    {
        get { return this.wave_id; }
        set { this.wave_id = value; }
    }

    public int ItemId
    {
        get { return this.item_id; }
        set { this.item_id = value; }
    }

    public int EquipmentId
    {
        get { return this.equipment_id; }
        set { this.equipment_id = value; }
    }

    public int DropRate
    {
        get { return this.drop_rate; }
        set { this.drop_rate = value; }
    }

    public string TreasureBoxType
    {
        get { return this.treasure_box_type; }
        set { this.treasure_box_type = value; }
    }

    public int MinCount
    {
        get { return this.min_count; }
        set { this.min_count = value; }
    }

    public int MaxCount
    {
        get { return this.max_count; }
        set { this.max_count = value; }
    }

    public float GoldCrownRate
    {
        get { return this.gold_crown_rate; }
        set { this.gold_crown_rate = value; }
    }

    public float SilverCrownRate
    {
        get { return this.silver_crown_rate; }
        set { this.silver_crown_rate = value; }
    }

}
