/*
 * Lists what a summon or a ranking reward granted, in a recycling scroll view of reward icons.
 * Each Set overload flattens units, then items, then equipment into gachaResultItemList, with one
 * wrapper row per entry, and sizes the scroll view to that list. The scroll view then calls
 * EventListUpdate with a cell and an index to fill that cell. EventClose runs the stored callbacks
 * and closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_GachaResult : UIPopup
{
    public UILabel labelTitle;
    public UIButton btnOk;

    public UIRecycleScrollView scrollview;
    public UILabel m_labelChangeDesc;

    private Action callback;
    private Action<int> callbackClose;

    private bool bGetChar = false;

    //UI List
    private List<GachaResultItem> gachaResultItemList = new List<GachaResultItem>();

    /// <summary>
    /// Each row holds exactly one of the three references; EventListUpdate checks item first, then
    /// unit, then equipment.
    /// </summary>
    public class GachaResultItem
    {
        public GachaItem item=null;
        public GachaUnit unit=null;
        public GachaEquipment equipment=null;
    }

    private void Start()
    {
        btnOk.SetEventOnClick(EventClose);
        labelTitle.text = SystemString.Get("word_summon_result");

        GlobalUtils.SetUISound(gameObject);
    }

    public override void OnExit()
    {
        if (scrollview != null)
        {
            scrollview.Destory();
        }
    }

    public void Set(GachaResult result, Action cb, Action<int> cbClose )
    {
        bGetChar = false;

        Set(result.item, result.unit, result.equipment);

        callback = cb;
        callbackClose = cbClose;
    }

    /// <summary>
    /// Ranking rewards carry no equipment, so null is passed. callbackClose is not assigned here
    /// and keeps any earlier value.
    /// </summary>
    public void Set(GachaRankingRewardList result, Action cb)
    {
        bGetChar = false;

        Set(result.item, result.unit, null);

        callback = cb;
    }

    public void Set(List<GachaItem> itemList, List<GachaUnit> unitList, List<GachaEquipment> equipmentList)
    {
        bGetChar = false;

        gachaResultItemList.Clear();

        for (int i = 0; i < unitList.Count; i++)
        {
            GachaResultItem gItem = new GachaResultItem();
            gItem.unit = unitList[i];
            gachaResultItemList.Add(gItem);
            // bGetChar becomes true when at least one unit was granted; EventClose uses it to
            // decide whether callback runs.
            bGetChar = true;
        }
        for (int i = 0; i < itemList.Count; i++)
        {     
                GachaResultItem gItem = new GachaResultItem();
                gItem.item = itemList[i];
                gachaResultItemList.Add(gItem);
        }
        if( equipmentList != null )
        {
            for (int i = 0; i < equipmentList.Count; i++)
            {
                GachaResultItem gItem = new GachaResultItem();
                gItem.equipment = equipmentList[i];
                gachaResultItemList.Add(gItem);
            }
        }
        m_labelChangeDesc.text = SystemString.Get("msg_gacha_unit_change_fragment");
        // The change note starts hidden. EventListUpdate shows it once it fills an item cell that
        // carries a unit_id.
        m_labelChangeDesc.gameObject.SetActive(false);

        scrollview.Init("UI/Prefab/RewardIcon", gachaResultItemList.Count, EventListUpdate);
        scrollview.InitPosition();

        // The scroll view's panel is set one depth above this popup's panel so its cells draw on
        // top.
        UIPanel parentPanel = transform.GetComponent<UIPanel>();
        UIPanel childPanel = scrollview.GetComponent<UIPanel>();
        childPanel.depth = parentPanel.depth + 1;
    }

    #region event

    void EventClose(GameObject go)
    {
        // callback runs only when units were granted. callbackClose, when set, always receives 0.
        if( bGetChar && callback != null)
            callback();

        if (callbackClose != null)
            callbackClose(0);

        ClosePopup();
    }

    void EventListUpdate(GameObject go, int index)
    {
        RewardIcon reward = go.GetComponent<RewardIcon>();
        if (reward != null)
        {
            if (gachaResultItemList[index].item != null)
            {
                reward.SetItem(gachaResultItemList[index].item.item_id, gachaResultItemList[index].item.count, Singleton<GlobalUtils>.Instance.cbTabItemDetail);

                // An item with a nonzero unit_id is marked as changed and makes the change note
                // visible.
                if (gachaResultItemList[index].item.unit_id != 0)
                {
                    reward.SetChange(true);
                    m_labelChangeDesc.gameObject.SetActive(true);
                }
            }
            else if (gachaResultItemList[index].unit != null)
            {
                // Units and equipment are always shown with a count of 1.
                reward.SetUnit(gachaResultItemList[index].unit.unit_id, 1, Singleton<GlobalUtils>.Instance.cbTabUnitDetail);
                reward.SetUnitGrade(gachaResultItemList[index].unit.grade, gachaResultItemList[index].unit.sub_grade);
                reward.SetAbilityPower(1);
            }
            else if( gachaResultItemList[index].equipment != null)
            {
                reward.SetEquipment(gachaResultItemList[index].equipment.equipment_id, 1, Singleton<GlobalUtils>.Instance.cbTabEquipmentDetail);
            }

        }
    }

    #endregion
}
