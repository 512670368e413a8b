/*
 * Holds one facility record as plain serializable data. Private fields marked SerializeField carry
 * the values, and each public property reads or writes one field with no checks or conversion.
 * Nothing here loads, validates or links records; ids such as target_item_id are plain numbers,
 * and the class does not resolve them. Unity's serializer binds data to fields by their exact
 * names, so the snake_case field names, not the property names, must match the incoming keys.
 */
using UnityEngine;

/// <summary>
/// 施設一覧データ
/// </summary>
[System.Serializable]
public class master_facilityData
{
    /// <summary>
    /// Unity serializes a private field only when it is marked SerializeField. Without the
    /// attribute this field would stay at its type default when data is read in.
    /// </summary>
    [SerializeField]
    int id;
    [SerializeField]
    string name;
    [SerializeField]
    string effect_type;
    [SerializeField]
    int unlock_contents_level;
    [SerializeField]
    string unlock_contents_name;
    [SerializeField]
    string resource_name;
    [SerializeField]
    int time_to_live;
    [SerializeField]
    string target_product;
    /// <summary>
    /// Held as an int, while master_itemData.Id is a long, so matching this against an item record
    /// widens it to long.
    /// </summary>
    [SerializeField]
    int target_item_id;
    [SerializeField]
    int product_store_amount;
    /// <summary>
    /// A float, unlike the int counts around it, so fractional per-minute amounts are kept.
    /// Changing it to int would truncate a value such as 0.5 to 0.
    /// </summary>
    [SerializeField]
    float producted_amount_per_minute;
    [SerializeField]
    string max_up_param;
    [SerializeField]
    int max_up_value;
    /// <summary>
    /// The three buff_status_* fields are stored side by side, with no check that a type, a scope
    /// and a value are set together.
    /// </summary>
    [SerializeField]
    string buff_status_type;
    [SerializeField]
    string buff_status_scope;
    [SerializeField]
    float buff_status_value;
    [SerializeField]
    float growth_value;
    [SerializeField]
    string description;
    [SerializeField]
    string img_icon;

    /// <summary>
    /// Every setter writes straight to its backing field. Because this is a class, a change made
    /// through one reference is seen by all other holders of the same instance.
    /// </summary>
    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public string EffectType
    {
        get { return this.effect_type; }
        set { this.effect_type = value; }
    }

    public int UnlockContentsLevel
    {
        get { return this.unlock_contents_level; }
        set { this.unlock_contents_level = value; }
    }

    public string UnlockContentsName
    {
        get { return this.unlock_contents_name; }
        set { this.unlock_contents_name = value; }
    }

    public string ResourceName
    {
        get { return this.resource_name; }
        set { this.resource_name = value; }
    }

    public int TimeToLive
    {
        get { return this.time_to_live; }
        set { this.time_to_live = value; }
    }

    public string TargetProduct
    {
        get { return this.target_product; }
        set { this.target_product = value; }
    }

    public int TargetItemId
    {
        get { return this.target_item_id; }
        set { this.target_item_id = value; }
    }

    public int ProductStoreAmount
    {
        get { return this.product_store_amount; }
        set { this.product_store_amount = value; }
    }

    public float ProductedAmountPerMinute
    {
        get { return this.producted_amount_per_minute; }
        set { this.producted_amount_per_minute = value; }
    }

    public string MaxUpParam
    {
        get { return this.max_up_param; }
        set { this.max_up_param = value; }
    }

    public int MaxUpValue
    {
        get { return this.max_up_value; }
        set { this.max_up_value = value; }
    }

    public string BuffStatusType
    {
        get { return this.buff_status_type; }
        set { this.buff_status_type = value; }
    }

    public string BuffStatusScope
    {
        get { return this.buff_status_scope; }
        set { this.buff_status_scope = value; }
    }

    public float BuffStatusValue
    {
        get { return this.buff_status_value; }
        set { this.buff_status_value = value; }
    }

    public float GrowthValue
    {
        get { return this.growth_value; }
        set { this.growth_value = value; }
    }

    public string Description
    {
        get { return this.description; }
        set { this.description = value; }
    }

    public string ImgIcon
    {
        get { return this.img_icon; }
        set { this.img_icon = value; }
    }

}
