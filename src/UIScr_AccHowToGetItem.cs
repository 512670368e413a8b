/*
 * Fills one row of a recycled scroll list that shows where an item can be obtained: a shop, a
 * gacha or a quest, each with its own panel. Set picks the panel from the data type and reads
 * master rows from TableManager. For quests it also reads the player's clear record and the sweep
 * lock check, then stores the callback. Shop and gacha clicks report 0 or 1 through that callback.
 * The quest button either starts a sweep request or reports 2 with the quest row. m_cQuestData is
 * shared by Set and the click handlers, so Set must run before any click.
 */
using System.Collections;
using UnityEngine;

public class UIScr_AccHowToGetItem : UIRecycleScrollItem
{
    public UILabel labelTitle;
    public GameObject goQuest;
    public GameObject goShop;
    public GameObject goGacha;

    [SerializeField] private UILabel labelStgNum;
    [SerializeField] private UILabel labelStgName;
    [SerializeField] private UILabel labelRemainingNum;
    [SerializeField] private UILabel labelNeedAP;
    [SerializeField] private UIStateToggle[] toggleClearGrade;
    [SerializeField] private UIButton btnInvasion;
    [SerializeField] private UILabel labelInvasion;
    [SerializeField] private GameObject goInvasionLock;

    public UIButton btnShop;
    public UIButton btnGacha;
    public UILabel labelShopText;
    public UILabel labelGachaText;

    /// <summary>
    /// Quest row for the current data. Set first clears it to null, so shop and gacha rows carry no
    /// quest from an earlier use, and the click handlers pass it to the callback as is.
    /// </summary>
    private master_questRow m_cQuestData;

    /// <summary>
    /// Receives 0 for shop, 1 for gacha and 2 for the quest fallback, together with the quest row,
    /// which is null for shop and gacha rows.
    /// </summary>
    private System.Action<int, master_questRow> callback;
    /// <summary>
    /// Kept so that IsAvailableQuest can be read when the quest lock overlay is drawn.
    /// </summary>
    private HowToGetData Data;
    /// <summary>
    /// Binds the three buttons once; the handlers read fields that Set fills in later.
    /// </summary>
    void Awake()
    {
        NGUIExtensions.SetEventOnClick(btnInvasion, EventInvasion); 
        NGUIExtensions.SetEventOnClick(btnShop, EventShop);
        NGUIExtensions.SetEventOnClick(btnGacha, EventGacha); 
        GlobalUtils.SetUISound(gameObject);
    }

    public void Set(HowToGetData data, System.Action<int, master_questRow> cb)
    {
        m_cQuestData = null;
        Data = data;
        // For the three known types exactly one panel stays active; any other type hides all three
        // and only sets the title.
        goShop.SetActive(data.type == HowToGetData.Type.shop);
        goGacha.SetActive(data.type == HowToGetData.Type.gacha);
        goQuest.SetActive(data.type == HowToGetData.Type.quest);

        switch(data.type)
        {
            case HowToGetData.Type.shop:
                labelTitle.text = SystemString.Get("screen_shop");
                master_shopRow sRow = Singleton<TableManager>.Instance.shopList.GetRow(data.id);
                // A missing shop row leaves the text empty instead of failing; the gacha branch
                // does the same with its title.
                labelShopText.text = sRow == null ? string.Empty : sRow.name;
                break;
            case HowToGetData.Type.gacha:
                labelTitle.text = SystemString.Get("screen_gacha");
                master_gachaRow gRow = Singleton<TableManager>.Instance.gachaList.GetRow(data.id);
                labelGachaText.text = gRow == null ? string.Empty : gRow.title;
                break;
            case HowToGetData.Type.quest:
                labelTitle.text = SystemString.Get("word_invasion");
                m_cQuestData = Singleton<TableManager>.Instance.questList.GetRow(data.id);
                // If the quest id has no row, the quest panel keeps whatever labels it held from
                // its last use.
                if (m_cQuestData != null)
                {
                    int nRemain = 0;
                    bool bCompleted = false;
                    // Main quests show chapter and area as the stage number, so chapter 3, area 5
                    // gives "3-5". They have no daily count, so the remaining label is blanked.
                    if (GD.QuestType.toEnum(m_cQuestData.type) == QuestType.main)
                    {
                        labelRemainingNum.text = string.Empty;
                        labelStgNum.text = SB.Str(m_cQuestData.chapter_id, "-", m_cQuestData.area_no);

                        // All grade toggles are reset first because the item is reused for other
                        // rows.
                        int i = 0;
                        for (; i < toggleClearGrade.Length; i++)
                            toggleClearGrade[i].SetToggleState(0);

                        PlayerQuest _pQuestData = MonoSingleton<QuestDataProcess>.Instance.GetClearMainQuestList(m_cQuestData.id, false);
                        if (_pQuestData != null)
                        {
                            // Lights one toggle per grade reached: clear_result 2 lights toggles 0
                            // and 1. clear_result must not exceed toggleClearGrade.Length.
                            for (int z = 0; z < _pQuestData.clear_result; z++)
                                toggleClearGrade[z].SetToggleState(1);

                            // bCompleted and nRemain decide the sweep wording of the invasion
                            // label further down.
                            bCompleted = _pQuestData.clear_result >= ResultType.GreenA;
                        }
                        // nRemain holds the sweep lock check; only 0 allows the sweep label here
                        // and the sweep request in EventInvasion.
                        nRemain = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.sweep), "quest_level_check");
                    }
                    else
                    {
                        int i = 0;
                        for (; i < toggleClearGrade.Length; i++)
                            toggleClearGrade[i].SetToggleState(0);

                        int clearCount = 0;
                        int rcvCount = 0;
                        PlayerQuest _pQuestData = null;
                        // Each non-main type shows a yellow type tag, using an NGUI color tag, and
                        // reads its record through its own lookup. Unknown types leave both counts
                        // at zero.
                        switch (GD.QuestType.toEnum(m_cQuestData.type))
                        {
                            case QuestType.limited:
                                labelStgNum.text = SB.Str("[FFFF00]", SystemString.Get("word_quest_type_limit"));
                                _pQuestData = MonoSingleton<QuestDataProcess>.Instance.GetClearLimitedQuestList(m_cQuestData.limited_type, m_cQuestData.id, false);
                                if (_pQuestData != null)
                                {
                                    for (int z = 0; z < _pQuestData.clear_result; z++)
                                        toggleClearGrade[z].SetToggleState(1);

                                    // total_count and recovery_count feed the remaining-count sum
                                    // below.
                                    clearCount = _pQuestData.total_count;
                                    rcvCount = _pQuestData.recovery_count;

                                    bCompleted = _pQuestData.clear_result >= ResultType.GreenA;
                                }
                                nRemain = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.sweep_limited));
                                break;
                            case QuestType.unit:
                                labelStgNum.text = SB.Str("[FFFF00]", SystemString.Get("word_quest_type_unit"));
                                _pQuestData = MonoSingleton<QuestDataProcess>.Instance.GetClearUnitQuestList(m_cQuestData.unit_id, m_cQuestData.id, true);
                                if (_pQuestData != null)
                                {
                                    for (int z = 0; z < _pQuestData.clear_result; z++)
                                        toggleClearGrade[z].SetToggleState(1);

                                    clearCount = _pQuestData.total_count;
                                    rcvCount = _pQuestData.recovery_count;

                                    bCompleted = _pQuestData.clear_result >= ResultType.GreenA;
                                }
                                nRemain = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.sweep_unit));
                                break;
                            case QuestType.event_quest:
                                labelStgNum.text = SB.Str("[FFFF00]", SystemString.Get("word_quest_type_event"));
                                _pQuestData = MonoSingleton<QuestDataProcess>.Instance.GetClearEventQuestList(m_cQuestData.limited_type, m_cQuestData.id, true);
                                if (_pQuestData != null)
                                {
                                    for (int z = 0; z < _pQuestData.clear_result; z++)
                                        toggleClearGrade[z].SetToggleState(1);

                                    clearCount = _pQuestData.total_count;
                                    rcvCount = _pQuestData.recovery_count;

                                    bCompleted = _pQuestData.clear_result >= ResultType.GreenA;
                                }
                                nRemain = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.sweep_event));
                                break;
                            default:
                                labelStgNum.text = string.Empty;
                                break;
                        }

                        // Remaining equals the daily max minus clears plus recoveries, so a max of
                        // 3 with 2 clears and 1 recovery gives 2. In the default branch both
                        // counts stay 0, so the max itself is shown.
                        int nmax = MonoSingleton<QuestDataProcess>.Instance.GetMaxDailyLimitCount(m_cQuestData.id);
                        int remain = nmax - clearCount + rcvCount;
                        labelRemainingNum.text = SB.FormatStr(SystemString.Get("label_today_remain_count"), remain);
                    }

                    // The lock overlay follows Data.IsAvailableQuest, not the clear record.
                    goInvasionLock.SetActive(!Data.IsAvailableQuest);
                    labelStgName.text = m_cQuestData.name;
                    labelNeedAP.text = SB.Str(m_cQuestData.necessary_elixir);
                    labelInvasion.text = SystemString.Get("word_invasion");

                    // The label switches to the sweep text only when the lock check returned 0 and
                    // the grade reached GreenA. Otherwise it keeps the plain invasion text set
                    // just above.
                    if (nRemain == 0)
                    {
                        if (bCompleted)
                            labelInvasion.text = SystemString.Get("word_run_invasion");
                    }
                }
                break;
            default:
                labelTitle.text = SystemString.Get("word_invasion");
                break;
        }

        // The callback is stored after every branch, so it is set whatever the data type.
        callback = cb;
    }

    /// <summary>
    /// Re-reads the clear record and the sweep lock at click time instead of reusing Set's values.
    /// A sweep needs clear_result equal to ResultType.GreenA and a lock result of 0. Every other
    /// case falls back to callback code 2, including a missing record or an unmatched quest type.
    /// </summary>
    void EventInvasion(GameObject _go)
    {
        PlayerQuest _pPlayer = null;
        int nRemain = 0;
        switch (GD.QuestType.toEnum(m_cQuestData.type))
        {
            case QuestType.main:
                _pPlayer = MonoSingleton<QuestDataProcess>.Instance.GetClearMainQuestList(m_cQuestData.id, false);
                nRemain = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.sweep), "quest_level_check");
                break;
            case QuestType.unit:
                _pPlayer = MonoSingleton<QuestDataProcess>.Instance.GetClearUnitQuestList(m_cQuestData.unit_id, m_cQuestData.id, false);
                nRemain = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.sweep_unit));
                break;
            case QuestType.limited:
                _pPlayer = MonoSingleton<QuestDataProcess>.Instance.GetClearLimitedQuestList(m_cQuestData.limited_type, m_cQuestData.id, false);
                nRemain = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.sweep_limited));
                break;
            case QuestType.event_quest:
                _pPlayer = MonoSingleton<QuestDataProcess>.Instance.GetClearEventQuestList(m_cQuestData.limited_type, m_cQuestData.id, false);
                nRemain = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.sweep_event));
                break;
        }

        if (_pPlayer != null && _pPlayer.clear_result == ResultType.GreenA && nRemain == 0)
            StartCoroutine(coSweepRequest());
        else
        {
            if(callback != null)
                callback(2, m_cQuestData);
        }
    }

    void EventShop(GameObject go)
    {
        if (callback != null)
            callback(0, m_cQuestData);
    }

    void EventGacha(GameObject go)
    {
        if (callback != null)
            callback(1, m_cQuestData);
    }

    /// <summary>
    /// Looks the quest row up again by id to get its type for the sweep list request. If the id has
    /// no row, nothing is sent and onSweepResult never runs.
    /// </summary>
    IEnumerator coSweepRequest()
    {
        var go = Singleton<TableManager>.Instance.questList.GetRow(m_cQuestData.id);
        if (go != null)
            yield return MonoSingleton<APIRequest>.Instance.coQuestGetSweepList(go.type, m_cQuestData.id, onSweepResult);
    }

    /// <summary>
    /// Ignores the state value and, if ScreenManager returns a CharInfoScreen, asks it to reload
    /// its item data.
    /// </summary>
    void onSweepResult(int state)
    {
        CharInfoScreen obj = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<CharInfoScreen>();
        if (obj != null)
            obj.GetItemData();
    }
}
