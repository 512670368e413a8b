/*
 * Serializable records that tie equipment to units. PlayerEquipment holds an equipment id with
 * item and equip counts and an effect value. PlayerUnitEquipment refers to a unit through
 * player_unit_id and to equipment through player_equipment_id. The list, set and detach types
 * bundle these records so they can be returned together.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerEquipment
{
    public int id;
    public int player_id;
    public int equipment_id;
    public int item_count;
    public int equip_count;
    public float effect_value;
    public string created = string.Empty;
    public string modified = string.Empty;
}

[Serializable]
public class PlayerUnitEquipment
{
    public int id;
    public int player_unit_id;
    public int player_equipment_id;
    public int proficiency;
    /// <summary>
    /// is_equip and is_master are ints rather than bools, so any flag meaning rests on the values
    /// stored.
    /// </summary>
    public int is_equip;
    public int is_master;
    public string created = string.Empty;
    public string modified = string.Empty;
}

[Serializable]
public class PlayerUnitEquipList
{
    public List<PlayerUnitEquipment> playerUnitEquipment;
}

[Serializable]
public class PlayerSetEquipment
{
    /// <summary>
    /// Unlike PlayerDetachEquipment, this type also carries the affected PlayerUnit.
    /// </summary>
    public PlayerUnitEquipment playerUnitEquipment;
    public PlayerEquipment playerEquipment;
    public PlayerUnit playerUnit;
}

[Serializable]
public class PlayerDetachEquipment
{
    public PlayerUnitEquipment playerUnitEquipment;
    public PlayerEquipment playerEquipment;
}
