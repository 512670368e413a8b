/*
 * Singleton component that exposes one public RankData field.
 */
using UnityEngine;

public class RankDataProcess : MonoSingleton< RankDataProcess >
{
    public RankData m_cRankData;

    public void setSelfData( RankData _cData )
    {
    }
}
