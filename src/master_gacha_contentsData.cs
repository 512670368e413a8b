/*
 * Describes one entry in a gacha's contents, keyed to its gacha by gacha_id. It has separate
 * unit_id, item_id and equipment_id slots, plus weight and amount values. All slots are stored
 * side by side, and the class does not enforce that only one is set. Deciding which kind of prize
 * a row grants is left to callers.
 */
using UnityEngine;

/// <summary>
/// ガチャ内容一覧データ
/// </summary>
[System.Serializable]
public class master_gacha_contentsData
{
    [SerializeField]
    int id;
    [SerializeField]
    int gacha_id;
    [SerializeField]
    int unit_id;
    [SerializeField]
    int item_id;
    [SerializeField]
    int equipment_id;
    /// <summary>
    /// An int weight with no normalisation here. A row's share depends on the other rows of the
    /// same gacha; for example, weights 30 and 70 give 30% and 70%.
    /// </summary>
    [SerializeField]
    int drop_ratio;
    [SerializeField]
    int drop_unit_grade_id;
    [SerializeField]
    int drop_item_amount;
    [SerializeField]
    float specified_effect_value;

    public int Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public int GachaId
    {
        get { return this.gacha_id; }
        set { this.gacha_id = value; }
    }

    public int UnitId
    {
        get { return this.unit_id; }
        set { this.unit_id = value; }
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

    public int DropRatio
    {
        get { return this.drop_ratio; }
        set { this.drop_ratio = value; }
    }

    public int DropUnitGradeId
    {
        get { return this.drop_unit_grade_id; }
        set { this.drop_unit_grade_id = value; }
    }

    public int DropItemAmount
    {
        get { return this.drop_item_amount; }
        set { this.drop_item_amount = value; }
    }

    public float SpecifiedEffectValue
    {
        get { return this.specified_effect_value; }
        set { this.specified_effect_value = value; }
    }

}
