/*
 * Serializable refreshed opponent lists with updated PlayerData, the next refresh coin cost and
 * the maximum refresh count.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PvpUpdateTargetList
{
    public List<PlayerDeck> targetDeck;
    public List<TargetPlayer> targetPlayers;
    public PlayerData playerData;
    public int nextUsePfCoin;
    public int maxUpdateCount;
}
