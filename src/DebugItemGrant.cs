/// <summary>
/// Serializable item id, count and effect type, where the effect type starts empty rather than
/// null.
/// </summary>
[System.Serializable]
public class DebugItemGrant
{
    public int item_id;
    public int item_count;
    public string item_effect_type = string.Empty;
}
