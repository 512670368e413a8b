/*
 * Holds the latest server data for four alchemy menus (mining camp, level fund, dark matter and
 * super laboratory) and turns it into one notification badge flag per menu. Setters store response
 * objects and getters return them. Each coBadgeCheck coroutine can first wait on its server
 * request, then clears and recomputes its own badge slot from the stored data, the server time and
 * the master schedule tables. isBadgeOn only reads those slots, so a badge is current only after
 * its check has run. The IsOpenDateCheck methods use the same schedule window test to find the id
 * of the active schedule.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class AlchemyDataProcess : MonoSingleton<AlchemyDataProcess>
{
    /// <summary>
    /// One flag per menu, written by the coBadgeCheck coroutines: slot 0 mining, 1 level fund, 2
    /// dark matter, 3 super laboratory. All start false.
    /// </summary>
    private bool[] m_bIsBadgeOn = new bool[4];

    /// <summary>
    /// Each data field starts as an empty object, so getters and badge checks have something to
    /// read before the first server response is stored.
    /// </summary>
    private MiningCampTopData       m_cMiningData   = new MiningCampTopData();
    private MSFundLevelBounsTop     m_cFundData     = new MSFundLevelBounsTop();
    private DarkMatterTop           m_cDarkMatter   = new DarkMatterTop();
    private UseItem                 m_cDarkMatterBonus = new UseItem();
    private MSFundAlchemyTop        m_cSuperData    = new MSFundAlchemyTop();
    private UseItem                 m_cSuperBonus   = new UseItem();

    public AlchemyDataProcess()
    {
    }

    /// <summary>
    /// 메뉴별 알림 배지 표시 여부
    /// </summary>
    public bool isBadgeOn(AlchemyMenu _eMenu)
    {
        if(m_bIsBadgeOn == null)
        {
            return false;
        }
        // The menu's byte value must be below 4, since the array has four slots; a larger value
        // throws IndexOutOfRangeException.
        return m_bIsBadgeOn[(byte)_eMenu];
    }

    ///< Mining
    public void         setMiningData   (MiningCampTopData _cData)
    {
        // A null response is logged and is still stored below. coCreateMiningFacility and
        // coBadgeCheck_Mining then exit early, while getMiningFacility would throw on the null.
        if(_cData == null)
        {
            Debug.LogError("Server Data Recv Error. Alchemy miningCampTop");
        }

        m_cMiningData = _cData;
    }

    public PlayerFacility getMiningFacility(int _nFacilityId)
    {
        // Returns the first facility whose id matches, or null when none does; the facility list
        // itself must be non-null.
        return m_cMiningData.facility.Find(x => x.facility_id == _nFacilityId);
    }

    public MiningCampTopData getMiningData() { return m_cMiningData; }

    /// <summary>
    /// For each mining facility in the camp info that the player's page does not already have, it
    /// asks the server to create one, waiting for each request to finish before moving to the next.
    /// </summary>
    public IEnumerator  coCreateMiningFacility()
    {
        if(m_cMiningData == null || m_cMiningData.info == null )
        {
            yield break;
        }

        for(int i = 0; i < m_cMiningData.info.Count; i++)
        {
            bool isExist = false;
            // Linear scan over the player's facilities; isExist becomes true on any id match, so
            // the total cost is info count × facility count comparisons.
            for(int j = 0; j < MonoSingleton<MyPageDataProcess>.Instance.Facilities.Count; j++)
            {
                if( m_cMiningData.info[i].facility_id == MonoSingleton<MyPageDataProcess>.Instance.Facilities[j].Data.facility_id)
                {
                    isExist = true;
                }
            }

            if(!isExist)
            {
                // The hex slot comes from FixedFacilityHexId at the same index i as the info
                // entry, so that list needs at least as many entries as info. The last argument is
                // passed as 1.
                yield return MonoSingleton<APIRequest>.Instance.coDebugUpdatePlayerFacility(MonoSingleton<MyPageDataProcess>.Instance.FixedFacilityHexId[i] , m_cMiningData.info[i].facility_id, 1);
            }
        }
    }

    ///< Fund
    public void         setFundData     (MSFundLevelBounsTop _cData)    { m_cFundData = _cData; }
    public MSFundLevelBounsTop getFundData()                            { return m_cFundData; }

    ///< Darkmatter
    public void         setDarkMatterData(DarkMatterTop _cData)         { m_cDarkMatter = _cData; }
    public DarkMatterTop getDarkMatterData()                            { return m_cDarkMatter; }

    public void         setDarkMatterBonusData(UseItem _cData)          { m_cDarkMatterBonus = _cData; }
    public UseItem      getDarkMatterBonusData()                        { return m_cDarkMatterBonus; }

    /// <summary>
    /// Looks the item up by the dark matter item index from the master table and returns its held
    /// count, or 0 when the player has none.
    /// </summary>
    public int          getDarkMatterCoin()
    {
        int nCount = 0;
        ItemBase dItem = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(Singleton<TableManager>.Instance.Dark_MatterItemIndex);
        if (dItem != null)
        {
            nCount = dItem.Count;
        }

        return nCount;
    }

    /// Super Laboratory
    public void       setSuperData(MSFundAlchemyTop _cData)         { m_cSuperData = _cData; }
    public MSFundAlchemyTop getSuperData()                          { return m_cSuperData; }

    public void         setSuperBonusData(UseItem _cData)           { m_cSuperBonus = _cData; }
    public UseItem      getSuperBonusData()                         { return m_cSuperBonus; }

    ///< Badge Control
    public IEnumerator coBadgeCheck_Mining(bool _bIsAPI = true)
    {
        // With _bIsAPI false the check reuses the data already stored instead of waiting on a new
        // server request.
        if(_bIsAPI)
        {
            yield return MonoSingleton<APIRequest>.Instance.coMagicStoneFundMiningCampTop();
        }

        // The flag is cleared before any early exit, so a true value from an earlier check never
        // survives.
        m_bIsBadgeOn[0] = false;

        if(m_cMiningData == null || m_cMiningData.facility == null)
        {
            yield break;
        }

        for(int i = 0; i < m_cMiningData.facility.Count; ++i)
        {
            if(m_cMiningData.facility[i] == null)
            {
                continue;
            }

            // Facilities with an empty valid_term are skipped even if they have produced
            // something. For example, production_volume 5 with an empty valid_term leaves the
            // badge off.
            if(string.IsNullOrEmpty(m_cMiningData.facility[i].valid_term))
            {
                continue;
            }

            // A single valid facility with production is enough to turn the badge on.
            if( m_cMiningData.facility[i].production_volume > 0 )
            {
                m_bIsBadgeOn[0] = true;
                break;
            }
        }
    }

    public IEnumerator coBadgeCheck_LvFund(bool _bIsAPI = true)
    {
        if(_bIsAPI)
        {
            yield return MonoSingleton<APIRequest>.Instance.coMagicStoneFundLevelBonusTop();
        }

        m_bIsBadgeOn[1] = false;

        // A mission with status 1 lights the badge only while the level bonus value is 1; in that
        // case missionList must be non-null.
        if(m_cFundData.magic_stone_fund_level_bonus == 1)
        {
            for(int g = 0; g < m_cFundData.missionList.Count; ++g)
            {
                if(m_cFundData.missionList[g].status == 1)
                {
                    m_bIsBadgeOn[1] = true;
                    break;
                }
            }
        }
    }

    public IEnumerator coBadgeCheck_Darkmatter(bool _bIsAPI = true)
    {
        if(_bIsAPI)
        {
            yield return MonoSingleton<APIRequest>.Instance.coMagicStoneFunddarkMatterTop();
        }

        DateTime curDate = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
        // The schedule rows are copied out of the table's dictionary, so their order follows the
        // dictionary's value enumeration.
        List<master_magic_stone_fund_darkmatter_scheduleRow> listDarkmatter = new List<master_magic_stone_fund_darkmatter_scheduleRow>(Singleton<TableManager>.Instance.magic_stone_fund_darkmatter_scheduleList.Data.Values);

        m_bIsBadgeOn[2] = false;

        // The badge needs all of the following: at least one dark matter coin, Cash_All of 10 or
        // more, enable_get_dark_matter_count above 0, a schedule window containing the server
        // time, and at least one open pot. For example, 3 coins with Cash_All 9 leaves it off.
        if(getDarkMatterCoin() < 1)
        {
            yield break;
        }

        if(MonoSingleton<AccountManager>.Instance.Cash_All < 10)
        {
            yield break;
        }

        if(m_cDarkMatter.enable_get_dark_matter_count > 0)
        {
            for(int i = 0; i < listDarkmatter.Count; ++i)
            {
                // DateTime.Parse throws FormatException on a malformed date string, and the
                // exception ends the coroutine.
                DateTime openDate = DateTime.Parse( listDarkmatter[i].open_date );
                DateTime closeDate = DateTime.Parse( listDarkmatter[i].close_date );
                bool bIsOpen = GlobalUtils.IsPeriodCheck(openDate, closeDate, curDate);

                if( !bIsOpen )
                {
                    continue;
                }

                // The pot flags are read from the stored response rather than from the schedule
                // row being checked.
                if(m_cDarkMatter.open_reward_list.pot_1 == false &&
                   m_cDarkMatter.open_reward_list.pot_2 == false &&
                   m_cDarkMatter.open_reward_list.pot_3 == false)
                {
                    continue;
                }

                m_bIsBadgeOn[2] = true;
                break;
            }
        }
    }

    public IEnumerator coBadgeCheck_Super(bool _bIsAPI = true)
    {
        if(_bIsAPI)
        {
            yield return MonoSingleton<APIRequest>.Instance.coMagicStoneFundAlchemyTop();
        }

        DateTime curDate = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
        List<master_magic_stone_fund_alchemy_scheduleRow> listSuper = new List<master_magic_stone_fund_alchemy_scheduleRow>(Singleton<TableManager>.Instance.magic_stone_fund_alchemy_scheduleList.Data.Values);

        m_bIsBadgeOn[3] = false;

        // A shortage keeps the badge off regardless of how many makes remain.
        if(m_cSuperData.is_shortage == true)
        {
            yield break;
        }

        // Otherwise the badge needs a remaining make count above 0 and any schedule window
        // containing the server time.
        if(m_cSuperData.rest_make_count > 0)
        {
            if(m_cSuperData.is_shortage == true)
            {
                yield break;
            }

            for(int i = 0; i < listSuper.Count; ++i)
            {
                DateTime openDate = DateTime.Parse( listSuper[i].open_date );
                DateTime closeDate = DateTime.Parse( listSuper[i].close_date );
                bool bIsOpen = GlobalUtils.IsPeriodCheck(openDate, closeDate, curDate);

                if( bIsOpen )
                {
                    m_bIsBadgeOn[3] = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Scans schedule rows in table order and returns true, with darkmatter_id set to the first row
    /// whose window contains the server time. When no window is open, or the table is empty, it
    /// returns false and leaves darkmatter_id as passed in.
    /// </summary>
    public bool IsOpenDateCheck_Darkmatter(ref int darkmatter_id)
    {
        bool bIsOpen = false;

        DateTime curDate = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
        List<master_magic_stone_fund_darkmatter_scheduleRow> listDarkmatter = new List<master_magic_stone_fund_darkmatter_scheduleRow>(Singleton<TableManager>.Instance.magic_stone_fund_darkmatter_scheduleList.Data.Values);

        for(int i = 0; i < listDarkmatter.Count; ++i)
        {
            DateTime openDate = DateTime.Parse( listDarkmatter[i].open_date );
            DateTime closeDate = DateTime.Parse( listDarkmatter[i].close_date );
            bIsOpen = GlobalUtils.IsPeriodCheck( openDate, closeDate, curDate );

            if( bIsOpen )
            {
                darkmatter_id = listDarkmatter[i].id;
                break;
            }
        }

        return bIsOpen;
    }

    /// <summary>
    /// Same scan over the alchemy schedule: on a match super_id gets the first open row's id;
    /// otherwise it returns false and super_id is unchanged.
    /// </summary>
    public bool IsOpenDateCheck_Super(ref int super_id)
    {
        bool bIsOpen = false;

        DateTime curDate = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
        List<master_magic_stone_fund_alchemy_scheduleRow> listSuper = new List<master_magic_stone_fund_alchemy_scheduleRow>(Singleton<TableManager>.Instance.magic_stone_fund_alchemy_scheduleList.Data.Values);

        for(int i = 0; i < listSuper.Count; ++i)
        {
            DateTime openDate = DateTime.Parse( listSuper[i].open_date );
            DateTime closeDate = DateTime.Parse( listSuper[i].close_date );
            bIsOpen = GlobalUtils.IsPeriodCheck( openDate, closeDate, curDate );

            if( bIsOpen )
            {
                super_id = listSuper[i].id;
                break;
            }
        }

        return bIsOpen;
    }

}
