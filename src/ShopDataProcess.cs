/*
 * Holds shop state that other code hands in: the regular shop list, the event shop configurations
 * and their item list, and the current shop's item ids, bought ids, refresh cost and reset
 * seconds. The setters store the given references, and the Sorted getters return the stored lists
 * as they are, so callers share the same list objects. getOpenDateList and IsOpenLimitedShop keep
 * only event shops whose table start and finish strings enclose server time.
 * coBadge_SpecialShopVipMenu and GetBadge_SpecialShopLimitedMenu work out badge state, and the VIP
 * result goes into m_bIsBadgeMenu[1], which isBadgeMenu reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public class ShopDataProcess : MonoSingleton<ShopDataProcess>
{
    List<MasterShopType> shopList;

    // ---- 이벤트 상점 설정 목록 ---- //
    List<MasterShopType> specialShopList;
    public List<int> CurrentShopItemList;
    public List<int> CurrentShopBuyItemList;

    // ---- 이벤트 상점 상품 목록 ---- //
    List<SpecialShop_GetShopObjects.ShopData> CurrentSpecialItemList;
    public int RefreshShopCost;
    public int ResetSecond;

    //[0] - 전체 [1] - VIP[2] - Limited []
    bool[] m_bIsBadgeMenu = new bool[3];

    // ---- 상점 구매 가능 상품 목록 설정 ---- //
    public void SetShopList(List<MasterShopType> list)
    {
        shopList = list;
    }

    // ---- 이벤트 상점 설정 목록 설정 ---- //
    public void SetSpecialShopList(List<MasterShopType> list)
    {
        specialShopList = list;
    }

    // ---- 이벤트 상점 구매 목록 설정 ---- //
    public void SetSpecialShopItemList(List<SpecialShop_GetShopObjects.ShopData> list)
    {

        CurrentSpecialItemList = list;


    }

    // ---- 상점 구매 가능 목록 및 상점 정보 설정 ---- //
    public List<MasterShopType> GetSortedShopList()
    {

        return shopList;
    }
    public List<MasterShopType> GetSortedSpecialShopList()
    {

        return specialShopList;
    }
    public List<SpecialShop_GetShopObjects.ShopData> GetSortedSpecialShopItemList()
    {

        return CurrentSpecialItemList;
    }

    // ---- 상점 구매 가능 목록 및 상점 정보 설정(상점 내부 설정) ---- //
    public void SetCurrentShopItemData(MasterShopList data)
    {
        // Both lists are assigned by reference from data, so later changes to data's lists show
        // through these fields.
        CurrentShopItemList = data.master_shop_item_list;
        CurrentShopBuyItemList = data.buy_master_shop_item_list;
        RefreshShopCost = data.nextUsePfCoin;
        ResetSecond = data.reset_second;
    }

    public void GetSpecialShopList(int _nShopId)
    {
        specialShopList.Find(x => x.id == _nShopId);
    }
    // 열람중인 이벤트상점 메뉴정보 가져오기
    public List<master_special_shopRow> getOpenDateList()
    {
        List<master_special_shopRow> listRow = new List<master_special_shopRow>();
        // Server time, not the device clock, is the reference for the open-period test.
        DateTime dtNow = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
        if (specialShopList != null)
        {
            for (int i = 0; i < specialShopList.Count; ++i)
            {
                // Null entries in the configured list are skipped rather than looked up.
                if (specialShopList[i] == null)
                {
                    continue;
                }

                // Each configured shop id is looked up in the special shop table, and the row's
                // started_at and finished_at strings go through DateTime.Parse, which throws if a
                // string is not a readable date.
                master_special_shopRow cRowData = Singleton<TableManager>.Instance.special_shopList.GetRow(specialShopList[i].id);
                DateTime dtStart = DateTime.Parse(cRowData.started_at);
                DateTime dtEnd = DateTime.Parse(cRowData.finished_at);
                bool bIsTimeCheck = GlobalUtils.IsPeriodCheck(dtStart, dtEnd, dtNow);
                if (bIsTimeCheck)
                {
                    listRow.Add(cRowData);
                }
            }

        }
        // Returns an empty list, never null, when specialShopList has not been set.
        return listRow;
    }
    public bool isBadgeMenu(VipShopMenu _eType)
    {
        // The enum value is used directly as an array index, so VipShopMenu values must stay
        // within 0..2 for the three-element array.
        return m_bIsBadgeMenu[(int)_eType];
    }

    /// <summary>
    /// Clears the VIP badge, optionally waits for the server refresh of shop 2's objects, and then
    /// sets the badge when any item pack of shop 2 is buyable at the player's VIP level and the
    /// current special item list is not empty. A null item list ends the coroutine before the flag
    /// is cleared, so the previous value stays.
    /// </summary>
    public System.Collections.IEnumerator coBadge_SpecialShopVipMenu(bool _bIsAPI)
    {
        if (CurrentSpecialItemList == null)
        {
            yield break;
        }
        //id == 2 <<< vip 상점
        int nShopId = 2;
        m_bIsBadgeMenu[1] = false;
        if (_bIsAPI)
        {
            yield return MonoSingleton<APIRequest>.Instance.coSpecialShopGetShopObjects(nShopId);
        }
        foreach(KeyValuePair<int,master_special_shop_item_packRow> iter in Singleton<TableManager>.Instance.special_shop_item_packList.Data)
        {
            if(iter.Value.special_shop_id != nShopId)
            {
                continue;
            }
            //vip 레벨 체크
            if (MonoSingleton<AccountManager>.Instance.MyPageData.vip < iter.Value.buyable_vip_id)
            {
                continue;
            }
            // This test does not depend on the pack: with an empty item list every pack is skipped
            // and the flag stays false.
            if (CurrentSpecialItemList.Count == 0 )
            {
                continue;
            }
            m_bIsBadgeMenu[1] = true;
            break;
        }
    }

    // 이벤트상점 Limit 배지체크
    public bool GetBadge_SpecialShopLimitedMenu(List<master_special_shopRow> listMenuRow)
    {

        // Returns true at the first listed shop, other than ids 1 and 2, with an empty stored
        // value under user id + "_badge_special_shop_" + shop id. For example, with shops 1, 2 and
        // 5 listed and nothing stored for 5, the result is true.
        for (int i = 0; i < listMenuRow.Count; ++i)
        {
            // SpecailShop 아이디는 1이 정기점검 , 2은 vip 라서 제외시키기
            if (listMenuRow[i].id == 1 || listMenuRow[i].id == 2)
            {
                continue;
            }
            string strLocalData = GlobalUtils.GetLocalData(MonoSingleton<AccountManager>.Instance.UserID + "_badge_special_shop_" + listMenuRow[i].id);
            if(strLocalData.Length == 0)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsOpenLimitedShop()
    {
        // Unlike getOpenDateList, this scans every row of the table instead of the configured
        // list, and it returns true at the first row other than 1 and 2 that is inside its period.
        foreach(KeyValuePair<int, master_special_shopRow> iter in Singleton<TableManager>.Instance.special_shopList.Data.GCFreeIterator())
        {
            if (iter.Value.id != 1 && iter.Value.id != 2)
            {
                DateTime dtStart = DateTime.Parse(iter.Value.started_at);
                DateTime dtEnd = DateTime.Parse(iter.Value.finished_at);
                bool bIsTimeCheck = GlobalUtils.IsPeriodCheck(dtStart, dtEnd, MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime);
                if(bIsTimeCheck == true)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
