/*
 * Serializable per-player quest state: clear and total counts, recovery count against a daily
 * limit, whether recovery is allowed, its coin cost, and a clear result.
 */
using System;

[Serializable]
public class PlayerQuest
{
    public int id;
    public int player_id;
    public int quest_id;
    public int clear_count;
    public int total_count;
    public int recovery_count;
    public int max_daily_limit_count;
    public bool canRecovery;
    public int needPfCoin;
    public string type = string.Empty;
    public int clear_result;
}
