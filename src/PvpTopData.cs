/*
 * Serializable arena top data: top ranking entries, the player's own ColosseoMyData, target decks
 * and players, and the coin costs and limits for point recovery and list refreshes.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ColosseoRanking
{
    public int id;
    public int player_id;
    public int rank;
    public int win;
    public int lose;
    public int draw;
    public string name;
    public string union_name;
    public int total_power;
    public int level;
    public int player_type;
    public RecommentUnit recommend_unit;
}

[Serializable]
public class ColosseoMyData
{
    /// <summary>
    /// Repeats the win, lose and draw fields of ColosseoRanking and adds point, recovery and update
    /// counters.
    /// </summary>
    public int id;
    public int player_id;
    public int rank;
    public int win;
    public int lose;
    public int draw;
    public int colosseo_point_now;
    /// <summary>
    /// The update time is kept as a string.
    /// </summary>
    public string colosseo_point_update;
    public int recovery_point;
    public int update_target_list;
}

[Serializable]
public class PvpTopData
{
    public List<PlayerDeck> targetDeck;
    public List<TargetPlayer> targetPlayers;
    public List<ColosseoRanking> topRank;
    public ColosseoMyData myData;
    /// <summary>
    /// Costs and limits arrive with the lists, and nothing in this class enforces them.
    /// </summary>
    public int nextRecoveryUsePfCoin;
    public int maxPoint;
    public int maxRecoveryCount;
    public int nextUpdateListUsePfCoin;
    public int maxUpdateCount;
}
