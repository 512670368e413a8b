/*
 * Shows the end-of-battle popup from a server quest result. Set drops empty drop entries and then
 * branches: on a win it starts a coroutine that fills the exp and gold labels, the stars and the
 * pooled deck-unit icons; on a loss it fills the AP or elixir refund text. The Next button swaps
 * the icons for the drop-item scroll list. The OK and Retry buttons close the popup and run
 * ProcessPreExit on BattleManager. That exit path saves player and deck data to the server, then
 * picks the return screen and quest-menu flags from the quest type, the result and the clear
 * count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPopup_BattleResult : UIPopup
{
    /// <summary>
    /// Sizes goCharIcon and CharIcon. SetWinData's slot loop uses a literal 5, so both must stay in
    /// step, and tsmCharIcon needs an entry for every filled slot.
    /// </summary>
    private const int MaxCharCount = 5;

    public UIButton btnWin_Next;
    public UIButton btnWin_Analysis;

    public GameObject goVictory;
    public UIPanel winMaskEffectPanel;

    public GameObject goWinContents;
    public GameObject goResultTxt;
    public UILabel labelPlayerLv;
    public UILabel labelGetPlayerExp;
    public UILabel labelNextPlayerExp;
    public UILabel labelGetGameCoin;
    public UILabel labelGetUnitExp;
    public UILabel labelGetUnitExpText;
    public UILabel labelGetEquipExp;
    /// <summary>
    /// Parent transforms for pooled icons, indexed by deck slot.
    /// </summary>
    public Transform[] tsmCharIcon;
    /// <summary>
    /// Pooled icon objects per deck slot. Empty deck slots leave null here. Every refill, Next
    /// press and exit returns them to the UI pool and nulls the slot.
    /// </summary>
    GameObject[] goCharIcon;
    CharIcon_BattleResult[] CharIcon;
    /// <summary>
    /// Paired by index with starEffect, so starEffect must be at least as long as starToggle.
    /// </summary>
    public UIStateToggle[] starToggle;
    public GameObject[] starEffect;

    public GameObject goExpWindow;
    public GameObject goItemNextButton;
    public GameObject goItem;
    public UIRecycleScrollView itemScrollView;
    public UILabel noItemLabel;
    public UIButton btnItemOK;
    public UIButton btnItemRetry;

    public GameObject goDefeat;
    public UIButton btnLose_Exit;
    public UIButton btnLose_Retry;
    public UILabel labelLose_Desc;
    public UILabel labelLose_ApReturn;
    private UIPanel MainPanel = null;

    //전투결과
    QuestResultData resultData;
    /// <summary>
    /// Holds the same list object as resultData.playerQuestInfo.drop, so the removals in Set also
    /// change the list seen through resultData.
    /// </summary>
    List<DropItem> dropItemList;

    Action m_cb = null;
    /// <summary>
    /// 0 for a victory and 1 for a defeat. ProcessPreExit and ProcessExit test it after the popup
    /// closes.
    /// </summary>
    int battleResult = 0;

    /// <summary>
    /// Set from clear_count == 1. EventOk passes it to ProcessPreExit as isExit, so only an OK
    /// press with that count takes the isExit branches in ProcessExit.
    /// </summary>
    bool isLatestQuestClear;    // 퀘스트를 처음으로 클리어했는지?

    //////////////////////////////////////////////////////////////////////////

    void Awake()
    {
        // Created here because OnExit, SetWinData and EventNext all walk these arrays, even if no
        // icon was ever placed.
        goCharIcon = new GameObject[MaxCharCount];
        CharIcon = new CharIcon_BattleResult[MaxCharCount];

        // The two OK buttons share EventOk and the two retry buttons share EventRetry, so win and
        // loss screens leave through the same exit path.
        NGUIExtensions.SetEventOnClick(btnWin_Next, EventNext);
        NGUIExtensions.SetEventOnClick(btnLose_Exit, EventOk);
        NGUIExtensions.SetEventOnClick(btnLose_Retry, EventRetry);
        NGUIExtensions.SetEventOnClick(btnItemOK, EventOk);
        NGUIExtensions.SetEventOnClick(btnItemRetry, EventRetry);
        NGUIExtensions.SetEventOnClick(btnWin_Analysis, EventAnalysis);

        labelGetUnitExpText.text = SystemString.Get("label_unit_get_exp");

        GlobalUtils.SetUISound(gameObject);
    }

    public override void OnExit()
    {
        // Stops coWinProcess and coStarSound if the popup leaves mid-animation. The exit sequence
        // runs on BattleManager and is not affected.
        StopAllCoroutines();

        for (int i = 0; i < goCharIcon.Length; i++)
        {
            // Gives each icon back to the shared pool and clears the slot, so a later fill starts
            // from empty slots.
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/CharIcon_BattleResult", goCharIcon[i]);
            goCharIcon[i] = null;
        }

        ReleaseItemScrollView();
    }

    //////////////////////////////////////////////////////////////////////////

    public void Set(Action cb, bool isVictory, QuestResultData data)
    {
        //전투결과
        resultData = data;
        dropItemList = resultData.playerQuestInfo.drop;
        if (dropItemList != null)
        {
            // 드랍테이블이 아이템 없음이 중간에 포함되어 있으면 제거
            for (int i = 0; i < dropItemList.Count; i++)
            {
                // An entry is dropped only when both ids are zero. The i-- re-checks the index
                // that the removal shifted into: [A, empty, empty, B] removes at index 1 twice and
                // ends as [A, B]. After this, EventListUpdate can treat item_id 0 as equipment.
                if (dropItemList[i].item_id == 0 && dropItemList[i].equipment_id == 0)
                {
                    dropItemList.RemoveAt(i);
                    i--;
                }
            }
        }

        goVictory.SetActive(isVictory);
        goDefeat.SetActive(!isVictory);

        goWinContents.SetActive(false);

        goItem.SetActive(false);
        // The exp window's widget and tweens stay off until EventNext turns them on, so its
        // entrance plays only after Next.
        goExpWindow.GetComponent<UIWidget>().enabled = false;
        goExpWindow.GetComponent<TweenPosition>().enabled = false;
        goExpWindow.GetComponent<TweenAlpha>().enabled = false;
        goExpWindow.GetComponent<UIReactiveTweener>().enabled = false;

        goItemNextButton.SetActive(false);
        btnWin_Next.SetActive(true);

        battleResult = (isVictory == true) ? 0 : 1;
        m_cb = cb;

        // A count of exactly 1 in the returned result marks the first clear of this quest.
        isLatestQuestClear = (resultData.playerQuest.clear_count == 1);

        MainPanel = transform.GetComponent<UIPanel>();

        var itemScrollViewPanel = itemScrollView.GetComponent<UIPanel>();
        // Puts the item scroll view and the win mask one depth above the popup's own panel, so
        // they draw over it.
        itemScrollViewPanel.depth = MainPanel.depth + 1;
        winMaskEffectPanel.depth = MainPanel.depth + 1;

        if (isVictory)
        {
            goResultTxt.SetActive(true);
            StartCoroutine(coWinProcess());
        }
        else
        {
            goResultTxt.SetActive(false);

            master_questRow cQuestRow = Singleton<TableManager>.Instance.questList.GetRow(data.playerQuestInfo.quest_id);
            switch (BattleManager.StoryType)
            {
                case QuestAreaSelectScreen.Menu.limit:
                    // Limit story: the refund amount is necessary_elixir, taken from the quest
                    // row.
                    labelLose_Desc.text = SB.FormatStr(SystemString.Get("msg_consumption_elixir_return"), cQuestRow.necessary_elixir);

                    // Shows the balance before and after the refund: the cost is subtracted from
                    // the current value and then added back, so "after" equals the current
                    // balance. Example: elixir 30 with cost 5 reads "25 ➡ 30".
                    int nBeforeElixir = MonoSingleton<AccountManager>.Instance.MyPageData.elixir - cQuestRow.necessary_elixir;
                    int nAfterElixions = nBeforeElixir + cQuestRow.necessary_elixir;
                    labelLose_ApReturn.text = string.Format("{0} {1} ➡ {2}", SystemString.Get("word_elixir"),
                        nBeforeElixir, nAfterElixions);
                    break;
                default:
                    labelLose_Desc.text = SB.FormatStr(SystemString.Get("msg_consumption_ap_return"), cQuestRow.necessary_elixir);

                    // Same before/after scheme on action_point_now, also using necessary_elixir as
                    // the amount. Example: AP 40 with cost 8 reads "AP 32 ➡ 40".
                    int nBeforeAP = MonoSingleton<AccountManager>.Instance.MyPageData.action_point_now - cQuestRow.necessary_elixir;
                    int nAfterAP = nBeforeAP + cQuestRow.necessary_elixir;
                    labelLose_ApReturn.text = string.Format("AP {0} ➡ {1}", nBeforeAP, nAfterAP);
                    break;
            }

        }

        //받아올 정보 요청
        var bNeedEquipment = false;
        // Scans the drops for any item whose table effect type is unit_fragment and stops at the
        // first one. Equipment-only drops and items missing from the table are skipped.
        for (var i = 0; dropItemList != null && i < dropItemList.Count; i++)
        {
            if (dropItemList[i].item_id > 0)
            {
                var dropItemRow = Singleton<TableManager>.Instance.itemList.GetRow(dropItemList[i].item_id);
                if (dropItemRow != null)
                {
                    if (GD.ItemEffectType.toEnum(dropItemRow.effect_type) == Item_EffectType.unit_fragment)
                    {
                        bNeedEquipment = true;
                        break;
                    }
                }
            }
        }

        if (bNeedEquipment)
        {
            // When such a drop exists, requests the player's soul_fragment item list through
            // TransparentLoading.
            TransparentLoading.Process(false, MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.soul_fragment)));
        }
    }

    /// <summary>
    /// Fills the win data at once, then waits 1.5 seconds before starting the star sounds in a
    /// separate coroutine.
    /// </summary>
    IEnumerator coWinProcess()
    {
        goWinContents.SetActive(true);

        SetWinData();

        //별 연출
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(coStarSound());
    }

    /// <summary>
    /// Fills the reward labels and updates the player level and exp. It then returns any old icons,
    /// finds the top damage dealer, sets the stars and builds one pooled icon per filled deck slot.
    /// </summary>
    void SetWinData()
    {
        labelGetPlayerExp.text = SB.Str(resultData.exp);
        labelGetGameCoin.text = SB.Str(resultData.gold);
        labelGetUnitExp.text = SB.Str(resultData.unit_exp);
        labelGetEquipExp.text = SB.Str(resultData.equipment_exp);

        SetPlayerExpUp();

        for (int i = 0; i < goCharIcon.Length; i++)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/CharIcon_BattleResult", goCharIcon[i]);
            goCharIcon[i] = null;
        }

        // Starts from Actors[0] and switches only on a strictly higher TotalDealt, so on a tie the
        // earliest actor keeps the MVP mark. Actors must not be empty.
        BattleActor topDealtActor = MonoSingleton<BattleManager>.Instance.Actors[0];
        foreach (BattleActor t in MonoSingleton<BattleManager>.Instance.Actors)
        {
            if (topDealtActor.TotalDealt < t.TotalDealt)
            {
                topDealtActor = t;
            }
        }

        //별 셋팅
        for (int i = 0; i < starToggle.Length; i++)
        {
            // Star i lights when clear_result exceeds i. With clear_result 2 and three toggles,
            // stars 0 and 1 are on and star 2 is off.
            bool value = resultData.playerQuest.clear_result > i;
            starToggle[i].SetToggleState(value ? 1 : 0);
            starEffect[i].SetActive(value);
        }

        {
            PlayerUnit playerUnit = null;

            // Walks deck slots 0 to 4. Null units are skipped, leaving that icon slot null.
            for (int i = 0; i < 5; i++)
            {
                playerUnit = MonoSingleton<AccountManager>.Instance.GetCurrentDeckUnit(i);
                if (playerUnit == null)
                {
                    continue;
                }
                goCharIcon[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/CharIcon_BattleResult", tsmCharIcon[i]);
                CharIcon[i] = goCharIcon[i].GetComponent<CharIcon_BattleResult>();
                // The MVP flag is set when the deck unit's unit_id matches the top dealer's
                // UnitData.Base.id.
                CharIcon[i].Set(playerUnit, resultData.unit_exp, playerUnit.unit_id == topDealtActor.UnitData.Base.id);
                CharIcon[i].setMvpPanel(MainPanel);

                // 유닛의 장착 장비 불러오기
                UnitData unitData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(playerUnit.id);

                // Each icon also gets the unit's equipped items from CharacterDataProcess and the
                // equipment exp gained.
                CharIcon[i].setEquip(unitData.EquipmentList, resultData.equipment_exp);
            }
        }
    }

    /// <summary>
    /// 선효과 후 사운드
    /// </summary>
    /// <returns></returns>
    IEnumerator coStarSound()
    {
        // Plays one star sound per earned star, 0.1 seconds apart. A clear_result of 0 plays none.
        for (int i = 0; i < resultData.playerQuest.clear_result; i++)
        {
            MonoSingletonDontDestroyed<SoundManager>.Instance.Play("quest_star");
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Works out the exp still needed and any level gain from the player exp table, shows the
    /// level-up popup when needed, and writes the level and exp into MyPageData.
    /// </summary>
    void SetPlayerExpUp()
    {
        // Exp after the reward, used for the remaining-exp label.
        int totalExp = MonoSingleton<AccountManager>.Instance.MyPageData.exp + resultData.exp;
        master_player_expRow curLevelData = Singleton<TableManager>.Instance.player_expList.GetRow(MonoSingleton<AccountManager>.Instance.MyPageData.level);

        int calcExp = 0;
        // The search key is the current level row's threshold while that threshold is above the
        // stored exp. Otherwise it is the post-reward exp.
        if (curLevelData != null && curLevelData.threshold_exp > MonoSingleton<AccountManager>.Instance.MyPageData.exp)
        {
            calcExp = curLevelData.threshold_exp;
        }
        else
        {
            calcExp = totalExp;
        }

        // Takes the first row, in the order Data enumerates, whose threshold is above calcExp. If
        // no row is, FirstOrDefault yields a default pair whose Value is null, which leads to the
        // MAX branch.
        var nextLevelData = (from row in Singleton<TableManager>.Instance.player_expList.Data
                             where row.Value.threshold_exp > calcExp
                             select row).FirstOrDefault().Value;

        if (nextLevelData == null)
        {
            // NGUI colour-tagged MAX text. The level label keeps the stored level.
            labelNextPlayerExp.text = "[78f6ff]MAX[-]";
            labelPlayerLv.text = SB.Str(MonoSingleton<AccountManager>.Instance.MyPageData.level);
            // Returns before the exp update at the end, so in the MAX case the stored exp is not
            // increased here.
            return;
        }
        else
        {
            // Remaining exp is the found row's threshold minus totalExp.
            labelNextPlayerExp.text = SB.Str(nextLevelData.threshold_exp - totalExp);

            // 레벨 업
            if (nextLevelData.id > MonoSingleton<AccountManager>.Instance.MyPageData.level + 1)
            {
                {
                    // The level-up popup runs only when the found row's id exceeds the stored
                    // level by at least two. Example: stored level 3 and row id 5 make the popup
                    // show 3 to 4, and the level becomes 4.
                    var popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PlayerLvup>(PopupType.PlayerLvup);
                    if (popup != null)
                    {
                        popup.Set(MonoSingleton<AccountManager>.Instance.MyPageData.level, nextLevelData.id - 1, resultData.playerData.action_point_max);
                    }
                }

                // Written into MyPageData locally. ProcessDataSave later replaces MyPageData with
                // the server's playerData.
                MonoSingleton<AccountManager>.Instance.MyPageData.level = nextLevelData.id - 1;
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play("ui_level_up");
            }

            // 최종 레벨 표시
            labelPlayerLv.text = SB.Str(MonoSingleton<AccountManager>.Instance.MyPageData.level);
        }

        // 플레이어 정보 갱신
        MonoSingleton<AccountManager>.Instance.MyPageData.exp += resultData.exp;
    }

    /// <summary>
    /// Counts exp up by one every 0.01 seconds from the stored exp to the stored exp plus the
    /// reward, raising the level by at most one per tick. Example: level 2 with threshold 50, exp
    /// 48 and a gain of 5 ticks through 48, 49 and 50, reaches level 3 on the tick at 50, and stops
    /// at 53.
    /// </summary>
    IEnumerator coPlayerExpUp()
    {
        int nCurExp = MonoSingleton<AccountManager>.Instance.MyPageData.exp;
        int nCurLv = MonoSingleton<AccountManager>.Instance.MyPageData.level;

        labelPlayerLv.text = SB.Str(nCurLv);

        while (true)
        {
            yield return new WaitForSeconds(0.01f);

            // The current level's row gives the threshold for leaving that level. The row is not
            // null-checked.
            var cNextLvRow = Singleton<TableManager>.Instance.player_expList.GetRow(nCurLv);

            // 레벨 업
            if (nCurExp >= cNextLvRow.threshold_exp)
            {
                nCurLv++;
                cNextLvRow = Singleton<TableManager>.Instance.player_expList.GetRow(nCurLv);

                // 최종 레벨 표시
                labelPlayerLv.text = SB.Str(nCurLv);
                MonoSingletonDontDestroyed<SoundManager>.Instance.Play("ui_level_up");
            }

            // The lower bound of the bar comes from the previous level's threshold, or 0 when that
            // row is missing, as for the first level.
            var cCurLvRow = Singleton<TableManager>.Instance.player_expList.GetRow(nCurLv - 1);
            int nCurLvExp = 0;
            if (cCurLvRow != null)
                nCurLvExp = cCurLvRow.threshold_exp;
            else
                nCurLvExp = 0;

            // 필요 경험치 표시
            int nDummyExp = nCurExp - nCurLvExp;
            int nDummyMaxExp = cNextLvRow.threshold_exp - nCurLvExp;

            // (next - low) - (cur - low) reduces to next threshold minus current exp, which is the
            // exp still needed.
            labelNextPlayerExp.text = SB.Str(nDummyMaxExp - nDummyExp);

            nCurExp++;

            // The target is re-read from MyPageData every tick, so changes to the stored exp
            // during the count move the end point.
            if (nCurExp >= MonoSingleton<AccountManager>.Instance.MyPageData.exp + resultData.exp)
                break;
        }
    }

    /// <summary>
    /// Releases earlier icons, then rebuilds the scroll list with one RewardIcon per drop, filled
    /// by EventListUpdate. The empty label shows when the list is null or has no entries.
    /// </summary>
    void SetRewardData()
    {
        ReleaseItemScrollView();

        if (dropItemList != null)
        {
            itemScrollView.Init("UI/Prefab/RewardIcon", dropItemList.Count, EventListUpdate, true);
            itemScrollView.InitPosition(false);
        }

        noItemLabel.gameObject.SetActive(dropItemList == null || !(dropItemList.Count > 0));
    }

    void ReleaseItemScrollView()
    {
        // Scroll View 의 Icon을 Release 해준다. 
        for (int i = 0; i < itemScrollView.mItems.Count; i++)
        {
            // Every scroll item must carry a RewardIcon, since Release is called without a null
            // check.
            var rewardIcon = itemScrollView.mItems[i].gameObject.GetComponent<RewardIcon>();
            rewardIcon.Release();
        }

        // Scroll View 를 Destory 해준다. 
        if (itemScrollView != null)
        {
            // Tears down the scroll view once its icons are released.
            itemScrollView.Destory();
        }
    }

    /// <summary>
    /// Binds the drop at index to a recycled icon. A nonzero item_id shows an item; otherwise the
    /// entry is shown as equipment, which relies on Set having removed entries where both ids are
    /// zero.
    /// </summary>
    void EventListUpdate(GameObject go, int index)
    {
        var script = go.GetComponent<RewardIcon>();

        if (script != null)
        {
            if (dropItemList[index].item_id != 0)
            {
                // A tap on the icon opens the item or equipment detail through GlobalUtils.
                script.SetItem(dropItemList[index].item_id, dropItemList[index].count, (value) => { Singleton<GlobalUtils>.Instance.cbTabItemDetail(value); }, false);
            }
            else
            {
                script.SetEquipment(dropItemList[index].equipment_id, dropItemList[index].count, (value) => { Singleton<GlobalUtils>.Instance.cbTabEquipmentDetail(value); }, false);
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////

    void EventAnalysis(GameObject go)
    {
        // Opens the battle analysis popup over this one, leaving this popup open.
        var aPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_BattleAnalysis>(PopupType.BattleAnalysis);
        if (aPopup != null)
        {
            aPopup.Set();
        }
    }
    //버튼 이벤트

    void EventNext(GameObject go)
    {
        // Turns on the exp window and its tweens, which Set left off, so the transition to the
        // item view plays now.
        goExpWindow.GetComponent<UIWidget>().enabled = true;
        goExpWindow.GetComponent<TweenPosition>().enabled = true;
        goExpWindow.GetComponent<TweenAlpha>().enabled = true;
        goExpWindow.GetComponent<UIReactiveTweener>().enabled = true;

        goItem.SetActive(true);
        goItemNextButton.SetActive(true);
        btnWin_Next.SetActive(false);

        // The char icons go back to the pool because the item list replaces them on screen.
        for (int i = 0; i < goCharIcon.Length; i++)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/CharIcon_BattleResult", goCharIcon[i]);
            goCharIcon[i] = null;
        }
        SetRewardData();

        // During the fragment_scenario tutorial phase, starts the matching tutorial textbox over
        // the item view.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.fragment_scenario)
        {
            StartCoroutine(UIPopup_Textbox.LoadFromFileAsync("tutorial_start_12"));
        }
    }

    void EventOk(GameObject go)
    {
        // Read before ClosePopup so the flag is captured while the popup is still set up.
        bool isChapterRelease = isLatestQuestClear;

        ClosePopup(false);
        // Runs on BattleManager, so the exit sequence is not tied to this popup or to the
        // StopAllCoroutines call in OnExit.
        MonoSingleton<BattleManager>.Instance.StartCoroutine(ProcessPreExit(isChapterRelease));
    }

    void EventRetry(GameObject _go)
    {
        ClosePopup(false);
        // Retry always passes false, so ProcessExit skips its isExit branches and, for the quest
        // types it handles, usually ends on the quest area screens.
        MonoSingleton<BattleManager>.Instance.StartCoroutine(ProcessPreExit(false));
    }

    IEnumerator ProcessPreExit(bool isExit)
    {
        // After a win with a quest-end script, plays the script first. Its callback adds a black
        // screen and switches the header; ProcessExit removes the black screen again.
        if (battleResult == 0 && !string.IsNullOrEmpty(BattleManager.QuestEndScript))
        {
            yield return UIPopup_Textbox.LoadFromFileAsync(BattleManager.QuestEndScript, () =>
            {
                MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.BlackScreen);
                MonoStaticUI<UIStaticHeader>.Instance.SetUI(ScreenState.Game);
            });
        }

        // The rest of the exit runs inside FadeLoading.
        FadeLoading.Process(ProcessExit(isExit));
    }

    IEnumerator ProcessExit(bool isExit)
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Remove(ScreenState.BlackScreen);
        // Player data and deck are saved before any screen change.
        yield return ProcessDataSave();

        // Until the tutorial is complete, leaves the game screen directly, with no quest-menu
        // flags set.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(false);
            MonoSingleton<BattleManager>.Instance.GetGameScreen().Exit();
            yield break;
        }

        // The three flags are passed to SetQuestMenuString. Each quest type fills them
        // differently.
        int subFlag1 = 0;
        int subFlag2 = 0;
        int subFlag3 = 0;
        master_questRow cRow = Singleton<TableManager>.Instance.questList.GetRow(resultData.playerQuestInfo.quest_id);

        switch (GD.QuestType.toEnum(cRow.type))
        {
            case QuestType.main:
                {
                    // True only for a win with clear_count 1 on the chapter's last quest.
                    bool isChapterRelease = battleResult == 0 && resultData.playerQuest.clear_count == 1 && MonoSingleton<QuestDataProcess>.Instance.IsLastQuestInChapter(cRow.id);

                    // 첫 클리어 체크
                    if (battleResult == 0)
                    {
                        // 미션 퀘스트 초회 처리 체크
                        if (isExit)
                        {
                            // On a win exited through OK, records the first clear of either
                            // mission quest by matching its id.
                            if (resultData.playerQuest.quest_id == MonoSingleton<QuestDataProcess>.Instance.Mission01_ID)
                            {
                                MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission01 = true;
                            }
                            else if (resultData.playerQuest.quest_id == MonoSingleton<QuestDataProcess>.Instance.Mission02_ID)
                            {
                                MonoSingleton<QuestDataProcess>.Instance.FirstClear_Mission02 = true;
                            }
                        }
                    }

                    // 패배 or 초회아님
                    if ((battleResult == 1 && resultData.playerQuest.clear_count == 0) || isChapterRelease)
                    {
                        // Moves to the next chapter, clamped at EndChapterNo. With EndChapterNo 10
                        // and index 10, the index goes to 11 and is set back to 10.
                        if (isChapterRelease)
                        {
                            MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex++;
                            if (MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex > MonoSingleton<QuestDataProcess>.Instance.EndChapterNo)
                            {
                                MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex = MonoSingleton<QuestDataProcess>.Instance.EndChapterNo;
                            }
                        }
                        // A loss on a never-cleared quest, or a chapter release, leaves here
                        // without setting the quest-menu string.
                        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(false);
                        MonoSingleton<BattleManager>.Instance.GetGameScreen().Exit();
                        yield break;
                    }

                    // For main quests, the first flag is the chapter id.
                    subFlag1 = cRow.chapter_id;

                    if (isExit)
                    {
                        List<int> unitQuestList = null;
                        if (Singleton<TableManager>.Instance.openUnitQuestDictionary.TryGetValue(cRow.id, out unitQuestList))
                        {
                            // Unit quests count as available only when CheckLockContent returns 0
                            // and the table lists unit quests opened by this quest.
                            int lock_level = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_quest));
                            if (lock_level == 0)
                            {
                                if (MonoSingleton<QuestDataProcess>.Instance.UnitQuestList.Count == 0)
                                {
                                    // Loads the unit quest list from the server if it has not been
                                    // fetched yet.
                                    yield return MonoSingleton<APIRequest>.Instance.coQuestGetQuestList(GD.QuestType.toStr(QuestType.unit));
                                }
                                // Checks the first listed unit quest exists in the table. If it
                                // does, the second flag becomes this main quest's id and the third
                                // 0.
                                var quest = Singleton<TableManager>.Instance.questList.GetRow(unitQuestList[0]);
                                if (quest != null)
                                {
                                    // 해금됨
                                    subFlag2 = cRow.id;
                                    subFlag3 = 0;
                                }
                            }
                        }

                        // The OK path on a main quest sets the menu string and leaves. A retry
                        // falls through to the quest area screens at the end.
                        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString((int)GD.QuestType.toEnum(cRow.type), subFlag1, subFlag2, subFlag3);
                        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(false);
                        MonoSingleton<BattleManager>.Instance.GetGameScreen().Exit();
                        yield break;
                    }
                }
                break;
            case QuestType.unit:
                {
                    subFlag1 = cRow.unit_id;
                    subFlag2 = 0;
                    // The third flag is 0 for a loss on a never-cleared quest and 1 otherwise. An
                    // exit through OK then forces it to 0.
                    subFlag3 = (battleResult == 1 && resultData.playerQuest.clear_count == 0) ? 0 : 1;
                    if (battleResult == 1 && resultData.playerQuest.clear_count == 0)
                    {
                        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString((int)GD.QuestType.toEnum(cRow.type), subFlag1, subFlag2, subFlag3);
                        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(false);
                        MonoSingleton<BattleManager>.Instance.GetGameScreen().Exit();
                        yield break;
                    }

                    if (isExit)
                    {
                        subFlag3 = 0;
                        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString((int)GD.QuestType.toEnum(cRow.type), subFlag1, subFlag2, subFlag3);
                        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(false);
                        MonoSingleton<BattleManager>.Instance.GetGameScreen().Exit();
                        yield break;
                    }
                }
                break;
            case QuestType.limited:
                {
                    // For limited quests, the first flag is the tab index for this quest id. The
                    // flag and exit rules match the unit case.
                    subFlag1 = MonoSingleton<QuestDataProcess>.Instance.GetLimitedQuestTabIndex(cRow.id);
                    subFlag2 = 0;
                    subFlag3 = (battleResult == 1 && resultData.playerQuest.clear_count == 0) ? 0 : 1;
                    if (battleResult == 1 && resultData.playerQuest.clear_count == 0)
                    {
                        subFlag3 = 0;
                        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString((int)GD.QuestType.toEnum(cRow.type), subFlag1, subFlag2, subFlag3);
                        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(false);
                        MonoSingleton<BattleManager>.Instance.GetGameScreen().Exit();
                        yield break;
                    }

                    if (isExit)
                    {
                        subFlag3 = 0;
                        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString((int)GD.QuestType.toEnum(cRow.type), subFlag1, subFlag2, subFlag3);
                        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(false);
                        MonoSingleton<BattleManager>.Instance.GetGameScreen().Exit();
                        yield break;
                    }
                }
                break;
            case QuestType.event_quest:
                {
                    // For event quests, the first flag is the event tab index. The flag and exit
                    // rules match the unit case.
                    subFlag1 = MonoSingleton<QuestDataProcess>.Instance.GetEventQuestTabIndex(cRow.id);
                    subFlag2 = 0;
                    subFlag3 = (battleResult == 1 && resultData.playerQuest.clear_count == 0) ? 0 : 1;
                    if (battleResult == 1 && resultData.playerQuest.clear_count == 0)
                    {
                        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString((int)GD.QuestType.toEnum(cRow.type), subFlag1, subFlag2, subFlag3);
                        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(false);
                        MonoSingleton<BattleManager>.Instance.GetGameScreen().Exit();
                        yield break;
                    }

                    if (isExit)
                    {
                        subFlag3 = 0;
                        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString((int)GD.QuestType.toEnum(cRow.type), subFlag1, subFlag2, subFlag3);
                        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(false);
                        MonoSingleton<BattleManager>.Instance.GetGameScreen().Exit();
                        yield break;
                    }
                }
                break;
        }

        // Reached when no branch above has left, such as a retry or an unlisted quest type. Loads
        // the quest area select screen, waits one second, then pushes it and adds the quest area
        // info screen.
        MonoSingletonDontDestroyed<GD>.Instance.SetQuestMenuString((int)GD.QuestType.toEnum(cRow.type), subFlag1, subFlag2, subFlag3);
        yield return MonoSingletonDontDestroyed<ScreenManager>.Instance.SetAsync(ScreenState.QuestAreaSelect);
        yield return new WaitForSeconds(1.0f);
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Push();
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.QuestAreaInfo, true);
    }

    /// <summary>
    /// Replaces MyPageData with the playerData from the server result and reloads the unit objects.
    /// It then sends the current deck back as its five slot ids joined by commas, such as
    /// "11,12,13,14,15".
    /// </summary>
    IEnumerator ProcessDataSave()
    {
        MonoSingleton<AccountManager>.Instance.SetMyPageDataOnly(resultData.playerData);

        yield return MonoSingleton<APIRequest>.Instance.coUnitGetPlayerUnitObjects();
        var cDeck = MonoSingleton<AccountManager>.Instance.CurrentDeck;
        var strUnitId = SB.FormatStr("{0},{1},{2},{3},{4}", cDeck.player_unit_id_1, cDeck.player_unit_id_2, cDeck.player_unit_id_3, cDeck.player_unit_id_4, cDeck.player_unit_id_5);
        yield return MonoSingleton<APIRequest>.Instance.coDeckUpdatePlayerDeck(cDeck.deck_type,
            strUnitId
            );

        yield break;
    }
}
