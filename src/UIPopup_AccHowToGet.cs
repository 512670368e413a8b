/*
 * Popup that shows where an equipment item can be obtained. Set places a pooled icon, fills the
 * labels and owned count, and builds the list from the how-to-get table. It keeps only entries
 * that pass the period check and flags each one's quest availability. A recycle scroll view draws
 * the rows through cbItemUpdate, and a row's select callback moves to the shop, gacha or quest
 * screen before closing. OnExit returns the icon to the pool, tears down the scroll view and
 * clears the list, which readies the pooled instance for the next Set.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_AccHowToGet : UIPopup
{
    [SerializeField]
    UILabel m_labelTitle;
    [SerializeField]
    UILabel m_labelName;

    [SerializeField]
    UILabel m_labelOwn;
    [SerializeField]
    UILabel m_labelOwnCnt;

    [SerializeField]
    UILabel m_labelGetArea;

    [SerializeField]
    UIButton m_btnClose;

    [SerializeField]
    UIRecycleScrollView m_scrollView;


    [SerializeField]
    GameObject m_goIconRoot;
    /// <summary>
    /// Taken from UIPool in Set and returned under the same prefab path in OnExit.
    /// </summary>
    GameObject m_goIcon;

    [SerializeField]
    UILabel labelNoQuestMsg;

    /// <summary>
    /// Backing list for the scroll view; the scroll view indexes into it by row.
    /// </summary>
    List<HowToGetData> m_listData = new List<HowToGetData>();

    void Awake()
    {
        NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);

        labelNoQuestMsg.text = SystemString.Get("label_have_no_quest_toget");

        GlobalUtils.SetUISound(this.gameObject);
        NGUIExtensions.SoundCancel(m_btnClose);
    }

    public override void OnEnter()
    {
        Debug.Log("OnEnter by AccHowToGet.");
    }

    public override void OnExit()
    {
        Debug.Log("OnExit by AccHowToGet.");
        if (null != m_goIcon)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_EquipIcon", m_goIcon);
            m_goIcon = null;
        }

        if (null != m_scrollView)
            m_scrollView.Destory();

        m_listData.Clear();
    }

    public void Set(EquipmentBase _cData)
    {
        if (null == _cData)
            return;

        m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_EquipIcon", m_goIconRoot.transform);
        m_goIcon.name = string.Format("Item_Icon_{0}", _cData.Data.equipment_id);

        EquipItemIcon cIcon = m_goIcon.GetComponent<EquipItemIcon>();
        cIcon.Set(_cData.Base);
        cIcon.SetSize(0.84f);
        cIcon.setPlay(EquipItemIcon.ShowType.Reward);

        m_labelTitle.text = SystemString.Get("word_get_method");
        m_labelOwn.text = string.Format("{0} :", SystemString.Get("word_possession_count"));
        m_labelGetArea.text = SystemString.Get("msg_get_area");

        m_labelName.text = _cData.Name;
        m_labelOwnCnt.text = _cData.Data.item_count.ToString();

        List<HowToGetData> val = null;
        if (Singleton<TableManager>.Instance.howToGetEquipList.TryGetValue(_cData.Base.id, out val))
        {
            for (int i = 0; i < val.Count; ++i)
            {
                if (!MonoSingletonDontDestroyed<GD>.Instance.isCheckPeriodHowToGet(val[i]))
                    continue;

                val[i].IsAvailableQuest = MonoSingletonDontDestroyed<GD>.Instance.isAvailableQuestHowToGet(val[i]);
                m_listData.Add(val[i]);
            }
        }

        // The "no quest" message shows only when no entry survived the filter.
        labelNoQuestMsg.SetActive(m_listData.Count == 0);

        m_scrollView.Init("UI/Prefab/Scr_AccHowToGetItem", m_listData.Count, cbItemUpdate, true);
        m_scrollView.InitPosition(false);

        // The scroll panel is set one above this popup's depth so the list draws over the popup's
        // own panel.
        m_scrollView.panel.depth = m_depth + 1;
    }

    void cbItemUpdate(GameObject _go, int _nIndex)
    {
        UIScr_AccHowToGetItem cScr = _go.GetComponent<UIScr_AccHowToGetItem>();
        if (null != cScr)
            cScr.Set(m_listData[_nIndex], cbSelect);
    }

    /// <summary>
    /// Handles a row choice by its HowToGetData type. For a quest whose required player level is
    /// above the player's level, it shows a message box offering the Mission screen and returns
    /// without closing. Otherwise it records the chapter and quest and moves to the quest area
    /// under a loading screen. Every path that reaches the end closes this popup.
    /// </summary>
    void cbSelect(int _nType, master_questRow _cQuestData)
    {
        HowToGetData.Type type = (HowToGetData.Type)_nType;
        switch (type)
        {
            case HowToGetData.Type.shop:
                {
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = ShopType.normal;
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Shop);
                }
                break;
            case HowToGetData.Type.gacha:
                {
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Gacha);
                }
                break;
            case HowToGetData.Type.quest:
                {
                    master_questRow val = Singleton<TableManager>.Instance.questList.GetRow(_cQuestData.id);
                    if (null != val && val.required_player_level > MonoSingleton<AccountManager>.Instance.MyPageData.level)
                    {
                        MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(string.Empty,
                                                                                        SB.FormatStr(SystemString.Get("label_require_plv_quest"), val.required_player_level),
                                                                                        SystemString.Get("label_goto_mission"), SystemString.Get("word_ok"), delegate ()
                                                                                        {
                                                                                            MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Mission);
                                                                                        }, delegate ()
                                                                                        {
                                                                                        }, false);
                        return;
                    }

                    if (null != _cQuestData)
                    {
                        MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex = _cQuestData.chapter_id;
                        MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex = _cQuestData.id;

                        FadeLoading.Process(TransparentLoading.ProcessAsync(false, MonoSingletonDontDestroyed<ScreenManager>.Instance.coMoveQuestAreaInfoScreen(_cQuestData)));
                    }
                }
                break;
        }

        ClosePopup();
    }

    void EventClose(GameObject _go)
    {
        ClosePopup();
    }
}
