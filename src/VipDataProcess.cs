/*
 * Keeps the latest player data and next-VIP data objects, as passed to their setters, in public
 * fields for other code to read.
 */
using System;
using UnityEngine;
using Object = System.Object;

public class VipDataProcess : MonoSingleton<VipDataProcess>
{
    public PlayerData m_cPlayerData;
    public NextVipData m_cNextVipData;

    public void setPlayerData(PlayerData _cPlayerData)
    {
        m_cPlayerData = _cPlayerData;
    }

    public void setNextVipData(NextVipData _cNextData)
    {
        m_cNextVipData = _cNextData;
    }
}
