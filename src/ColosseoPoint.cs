/*
 * Serializable result that pairs PlayerData and ColosseoMyData with a next coin cost and two point
 * limits.
 */
using System;

[Serializable]
public class ColosseoPoint
{
    public PlayerData playerData;
    public ColosseoMyData ranking;
    public int nextUsePfCoin;
    public int maxPoint;
    public int maxRecoveryPoint;
}
