/*
 * Serializable item and unit change records. PlayerItem is one owned item entry with counts. Four
 * result types each carry the PlayerUnit before and after an exp, skill, grade or power up.
 */
using System;

[Serializable]
public class PlayerItem
{
    public int id;
    public int player_id;
    public string item_category = string.Empty;
    public string item_effect_type = string.Empty;
    public int item_id;
    public int item_count;
    public int got_count;
    public string created = string.Empty;
    public string modified = string.Empty;
}

[Serializable]
public class UseExpItemData
{
    /// <summary>
    /// Comparing before with after shows what the action changed.
    /// </summary>
    public PlayerUnit before;
    public PlayerUnit after;
}

[Serializable]
public class UseSkillUpData
{
    public PlayerUnit before;
    public PlayerUnit after;
}

[Serializable]
public class UseGradeUpData
{
    public PlayerUnit before;
    public PlayerUnit after;
}
[Serializable]
public class UsePowerUpData
{
	public PlayerUnit before;
	public PlayerUnit after;
}
