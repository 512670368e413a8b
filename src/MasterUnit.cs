/*
 * Serializable unit definition. It holds class, initial grade, position, mystery skill and attack
 * attribute. Each core stat has a base and a growth value. Physical and magical attack and defence
 * have a base value only. A role type and a release quest id complete it.
 */
using System;

[Serializable]
public class MasterUnit
{
    /// <summary>
    /// This id is long, while PlayerUnit.unit_id is an int.
    /// </summary>
    public long id;
    public int class_id;
    public int initial_grade;
    public int position_order;
    public int mystery_skill_id;
    public string position = string.Empty;
    public string normal_attack_attribute = string.Empty;
    public int base_health;
    public int growth_health;
    public int base_strength;
    public int growth_strength;
    public int base_intelligence;
    public int growth_intelligence;
    public int base_agility;
    public int growth_agility;
    public int base_critical_hit_rate;
    public int growth_critical_hit_rate;
    public int base_critical_damage_rate;
    public int growth_critical_damage_rate;
    public int base_hit;
    public int growth_hit;
    public int base_evade;
    public int growth_evade;
    /// <summary>
    /// These four stats have no growth counterpart.
    /// </summary>
    public int base_physical_attack;
    public int base_physical_defence;
    public int base_magical_attack;
    public int base_magical_defence;
    public int unit_role_type_id;
    public int release_quest_id;
    public string created = string.Empty;
    public string modified = string.Empty;
}
