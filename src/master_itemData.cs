/*
 * Holds one item record as serializable fields, exposed through get/set properties with no parsing
 * or checks. Unlike the other tables here, its Id is a long. Rows that point at items, such as
 * target_item_id, item_id and reward_item_id, hold ints, so joins widen those values to long.
 */
using UnityEngine;

/// <summary>
/// アイテム一覧データ
/// </summary>
[System.Serializable]
public class master_itemData
{
    [SerializeField]
    long id;
    [SerializeField]
    string name;
    [SerializeField]
    string category;
    [SerializeField]
    string effect_type;
    [SerializeField]
    string description;
    /// <summary>
    /// effect_value is an int, while effect_type is free text. The class does not connect the two,
    /// so the number's meaning depends on how callers read effect_type.
    /// </summary>
    [SerializeField]
    int effect_value;
    [SerializeField]
    int expiration_minutes;
    /// <summary>
    /// A float rate with no range check, unlike the int fields around it.
    /// </summary>
    [SerializeField]
    float platform_coin_rate;
    [SerializeField]
    int rarity;

    public long Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public string Category
    {
        get { return this.category; }
        set { this.category = value; }
    }

    public string EffectType
    {
        get { return this.effect_type; }
        set { this.effect_type = value; }
    }

    public string Description
    {
        get { return this.description; }
        set { this.description = value; }
    }

    public int EffectValue
    {
        get { return this.effect_value; }
        set { this.effect_value = value; }
    }

    public int ExpirationMinutes
    {
        get { return this.expiration_minutes; }
        set { this.expiration_minutes = value; }
    }

    public float PlatformCoinRate
    {
        get { return this.platform_coin_rate; }
        set { this.platform_coin_rate = value; }
    }

    public int Rarity
    {
        get { return this.rarity; }
        set { this.rarity = value; }
    }

}
