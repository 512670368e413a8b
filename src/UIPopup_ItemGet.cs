/*
 * Popup listing the rewards received from using an item. Set shows exactly one reward in a single
 * panel with its own pooled icon and name, and shows any other number of rewards in a recycling
 * scroll list. OnExit calls Release to return the single icon to the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class UIPopup_ItemGet : UIPopup
{
    #region DECLEAR	
    public UIRecycleScrollView scrollview;      // 스크롤뷰
    public GameObject goGetSingle;      // 총 얻은 재화 정보
    public GameObject goGetMultiple;      // 총 얻은 재화 정보
    public Transform tsmGetItem;     // 아이템 정보
    public UIButton btnOK;          // 닫기 버튼
    public UIButton btnClose;       // 닫기 버튼
    public UILabel labelItemName;

    GameObject goItemIcon;
    ItemIcon itemIcon;

    /// <summary>
    /// Kept after Set so EventListUpdate can read entries by row index.
    /// </summary>
    List<UseItem> rewardList;   // 보상 아이템 리스트
    #endregion

    #region UNITY_FUNCTIONS
    void Awake()
    {
        NGUIExtensions.SetEventOnClick(btnOK, EventClose);
        NGUIExtensions.SetEventOnClick(btnClose, EventClose);
        GlobalUtils.SetUISound(gameObject);
        NGUIExtensions.SoundCancel(btnClose);
    }
    #endregion

    public override void OnExit() {
        Release();
    }

    public void Set(Player_UseItem list)
    {
        rewardList = list.data;

        // Exactly one reward uses the single panel. Zero or several rewards use the scroll list,
        // sized to the reward count, so an empty reward list shows an empty list.
        if (rewardList.Count == 1)
        {
            goGetSingle.SetActive(true);
            goGetMultiple.SetActive(false);

            goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmGetItem);
            itemIcon = goItemIcon.GetComponent<ItemIcon>();
            itemIcon.SetReward(rewardList[0].item_id, rewardList[0].item_count, null);

            master_itemRow _row = Singleton<TableManager>.Instance.itemList.GetRow(rewardList[0].item_id);
            if (_row != null)
            {
                labelItemName.text = _row.name;
            }
        }
        else
        {
            goGetSingle.SetActive(false);
            goGetMultiple.SetActive(true);

            scrollview.Init("UI/Prefab/Ico_ItemIcon", list.data.Count, EventListUpdate, true);
            scrollview.InitPosition();
            // Puts the list's panel one depth above the popup so the icons draw over it.
            scrollview.panel.depth = m_depth + 1;
        }
    }

    void EventListUpdate(GameObject go, int index)
    {
        ItemIcon _item = go.GetComponent<ItemIcon>();

        if (_item != null)
        {
            _item.SetReward(rewardList[index].item_id, rewardList[index].item_count, null);
            _item.SetSize(0.9f);
        }
    }

    /// <summary>
    /// In the list case goItemIcon was never taken, so nothing is returned to the pool; both
    /// references end up null either way.
    /// </summary>
    public void Release()
    {
        if (goItemIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goItemIcon);
        }

        goItemIcon = null;
        itemIcon = null;
    }
    #region EVENT
    void EventClose(GameObject go)
    {		//닫기
        ClosePopup();
    }
    #endregion
}
