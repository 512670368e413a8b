/*
 * Serializable VIP level id with its total_pf_coin_1 value and timestamps.
 */
using System;

[Serializable]
public class NextVipData
{
    public int id;
    public int total_pf_coin_1;
    public string created = string.Empty;
    public string modified = string.Empty;
}
