/*
 * Serializable deck with five player unit id slots and a PlayerDeckUnitList that holds the
 * matching PlayerUnit objects. ToArray on that list returns only the filled slots, in slot order.
 */
using System;
using System.Linq;

[Serializable]
public class PlayerDeck
{
    public int id;
    public int player_id;
    public int deck_type;
    public int deck_no;
    public int is_open;
    public int total_power;
    public string created = string.Empty;
    public string modified = string.Empty;
    public int player_unit_id_1;
    public int player_unit_id_2;
    public int player_unit_id_3;
    public int player_unit_id_4;
    public int player_unit_id_5;
    /// <summary>
    /// Pairs with the five id fields above, one object per slot.
    /// </summary>
    public PlayerDeckUnitList player_unit;
}

[Serializable]
public class PlayerDeckUnitList
{
    public PlayerUnit player_unit_id_1;
    public PlayerUnit player_unit_id_2;
    public PlayerUnit player_unit_id_3;
    public PlayerUnit player_unit_id_4;
    public PlayerUnit player_unit_id_5;

    /// <summary>
    /// Builds the five slots in order from 1 to 5 and drops any that is null or has id 0. For
    /// example, with A, null, B with id 0, C and D, the result is [A, C, D]. The result can be
    /// empty but is never null.
    /// </summary>
    public PlayerUnit[] ToArray()
    {
        return new[] {
                player_unit_id_1,
                player_unit_id_2,
                player_unit_id_3,
                player_unit_id_4,
                player_unit_id_5,
        }.Where(x => x != null && x.id != 0).ToArray();
    }
}
