/*
 * Serializable drop entry keyed by wave, with Copy for making a duplicate.
 */
using System;

[System.Serializable]
public class DropItem
{
    public int wave;
    public int count;
    public int item_id;
    public int equipment_id;
    public string treasure_box_type = string.Empty;

    /// <summary>
    /// MemberwiseClone copies every field, and all fields are ints or strings, so the copy shares
    /// no mutable object with the source.
    /// </summary>
    public DropItem Copy()
    {
        return (DropItem) MemberwiseClone();
    }
}
