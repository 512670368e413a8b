/*
 * Serializable opponent list. Target decks sit beside TargetPlayer entries, and each entry nests a
 * RecommentUnit that describes its recommended unit by ids, grade, sub grade and power level.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class RecommentUnit
{
    public int recommend_player_unit_id;
    public int recommend_unit_id;
    public int grade;
    public int sub_grade;
    public int power_level;
}

[Serializable]
public class TargetPlayer
{
    public int id;
    public string name;
    public int level;
    public RecommentUnit recommend_unit;
    public int union_id;
    public int colosseo_rank;
    public int player_type;
}

[Serializable]
public class PvpGetTargetList
{
    /// <summary>
    /// The deck and player lists are separate, and nothing here links one to the other.
    /// </summary>
    public List<PlayerDeck> targetDeck;
    public List<TargetPlayer> targetPlayers;
}
