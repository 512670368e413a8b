/*
 * Serializable item record with its owner, category, effect type, item id and count.
 */
using System;

[Serializable]
public class UseItem
{
    public int id;
    public int player_id;
    public string item_category;
    public string item_effect_type;
    public int item_id;
    public int item_count;
}
