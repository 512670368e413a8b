/*
 * Shows one item's name, owned count and icon, plus a scrolling list of ways to get it from the
 * how-to-get table. SetItem fills everything, and EventListUpdate feeds each row from dataList. A
 * tapped row calls OnSelected, which moves to the shop, gacha or quest screen and closes the
 * popup. The icon comes from the UI pool and goes back to it on each SetItem and in OnExit.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_ItemHowToGet : UIPopup
{
    public UIButton btnClose;                   // 閉じるボタン
    public UIRecycleScrollView scrollview;      // 一覧出すとこ
    public UILabel labelName;                   // 名前
    public UILabel labelCount;                  // 個数
    public UILabel labelNoQuestMsg;             // 該当クエストがありません
    public Transform tsmRewardIcon;             // 中身
    /// <summary>
    /// Pooled instance under tsmRewardIcon; whatever replaces or drops it returns it to the pool
    /// under the same prefab path.
    /// </summary>
    private GameObject goRewardIcon;
    private RewardIcon rewardIcon;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        btnClose.SetEventOnClick(EventClose);
        labelNoQuestMsg.text = SystemString.Get("label_have_no_quest_toget");

        GlobalUtils.SetUISound(gameObject);
        btnClose.SoundCancel();
    }

    public override void OnEnter()
    {
    }

    /// <summary>
    /// Stateから抜ける時の処理
    /// </summary>
    public override void OnExit()
    {
        // 中身を削除
        if (goRewardIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goRewardIcon);
            goRewardIcon = null;
        }

        if (scrollview != null)
            scrollview.Destory();
    }

    #region setter
    /// <summary>
    /// 画面の情報をセットする
    /// </summary>
    /// <param name="itemIndex"></param>
    public void SetItem(int itemIndex)
    {
        master_itemRow iItemRow = Singleton<TableManager>.Instance.itemList.GetRow(itemIndex);

        // An unknown item id returns before anything changes, so the labels, icon and list from
        // the previous call stay on screen.
        if (iItemRow == null)
            return;

        labelName.text = iItemRow.name;                                                 // アイテム名をセット
        ItemBase iBase = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(itemIndex);
        // The count label shows zero when the player does not have the item.
        if (iBase != null)
            labelCount.text = SB.Str(iBase.Count);                                      // アイテム個数が存在したらセットする
        else
            labelCount.text = "0";

        // 一度削除
        if (goRewardIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goRewardIcon);
            goRewardIcon = null;
        }

        // アイコンを作る
        goRewardIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmRewardIcon);
        rewardIcon = goRewardIcon.GetComponent<RewardIcon>();
        // The icon is set with a count of 0 and its count display turned off, since the count
        // label already holds the owned number. Tapping the icon uses the shared item-detail
        // callback.
        rewardIcon.SetItem((int)iItemRow.id,0, Singleton<GlobalUtils>.Instance.cbTabItemDetail);
        rewardIcon.SetDisableItemCount();

        // dataList is cleared and refilled on every call, so the scroll view always matches the
        // latest item.
        dataList.Clear();

        {
            System.Collections.Generic.List<HowToGetData> lst = null;
            if (Singleton<TableManager>.Instance.howToGetItemList.TryGetValue(itemIndex, out lst))
            {
                for (int i = 0; i < lst.Count; i++)
                {
                    // Entries outside their period are dropped. Kept entries get IsAvailableQuest
                    // set on the table's own object, so every other reader of howToGetItemList
                    // also sees the flag.
                    if (!MonoSingletonDontDestroyed<GD>.Instance.isCheckPeriodHowToGet(lst[i]))
                        continue;

                    lst[i].IsAvailableQuest = MonoSingletonDontDestroyed<GD>.Instance.isAvailableQuestHowToGet(lst[i]);
                    dataList.Add(lst[i]);
                }
            }
        }

        labelNoQuestMsg.SetActive(dataList.Count == 0);

        scrollview.Init("UI/Prefab/Scr_AccHowToGetItem", dataList.Count, EventListUpdate, true);
        scrollview.InitPosition(false);
        // The list panel's depth is taken from this popup's own UIPanel plus one, rather than from
        // m_depth.
        UIPanel iPanel = transform.GetComponent<UIPanel>();
        UIPanel scrollviewPanel = scrollview.GetComponent<UIPanel>();
        scrollviewPanel.depth = iPanel.depth + 1;
    }
    #endregion

    /// <summary>
    /// 閉じる
    /// </summary>
    /// <param name="_go"></param>
    private void EventClose(GameObject _go)
    {
        ClosePopup();
    }

    /// <summary>
    /// Filled by SetItem and read by EventListUpdate, where row index i shows dataList[i].
    /// </summary>
    private System.Collections.Generic.List<HowToGetData> dataList = new System.Collections.Generic.List<HowToGetData>();

    // リストの中身
    private void EventListUpdate(GameObject go, int index)
    {
        var item = go.GetComponent<UIScr_AccHowToGetItem>();
        if (item != null)
        {
            item.Set(dataList[index], OnSelected);
        }
    }

    // タップした時の処理
    private void OnSelected(int type,master_questRow _cQuestData)
    {
        // The int from the row is cast to HowToGetData.Type; a value with no case here goes
        // straight to closing the popup.
        HowToGetData.Type _type = (HowToGetData.Type)type;
        switch (_type)
        {
            case HowToGetData.Type.shop:
                MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = ShopType.normal;
                MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Shop);
                break;

            case HowToGetData.Type.gacha:
                MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Gacha);
                break;

            case HowToGetData.Type.quest:
                {
                    // A quest tap with null data skips both the level check and the move, and only
                    // closes the popup.
                    master_questRow maseterRow = _cQuestData != null ? Singleton<TableManager>.Instance.questList.GetRow(_cQuestData.id) : null;
                    // If the quest needs a higher player level, for example 20 while the player is
                    // 15, a box offers a jump to the mission screen. The method then returns and
                    // leaves this popup open.
                    if (maseterRow != null && maseterRow.required_player_level > MonoSingleton<AccountManager>.Instance.MyPageData.level)
                    {
                        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(
                            string.Empty,
                            SB.FormatStr(SystemString.Get("label_require_plv_quest"), maseterRow.required_player_level),
                            SystemString.Get("label_goto_mission"),
                            SystemString.Get("word_ok"),
                            () =>
                            {
                                MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Mission);
                            },
                            () =>
                            {
                            }
                            , true);
                        return;
                    }

                    if (_cQuestData != null)
                    {
                        // The chapter and quest indexes are set before the move coroutine starts,
                        // and the quest data is also passed to that coroutine.
                        MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex = _cQuestData.chapter_id;
                        MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex = _cQuestData.id;
                        FadeLoading.Process(TransparentLoading.ProcessAsync(false, MonoSingletonDontDestroyed<ScreenManager>.Instance.coMoveQuestAreaInfoScreen(_cQuestData)));
                    }
                }
                break;
        }

        ClosePopup();
    }
}
