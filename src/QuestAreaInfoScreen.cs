/*
 * Shows the detail panel for the quest at QuestDataProcess.CurQuestIndex and launches it.
 * RefreshScreen reads that quest's table row and the player's progress, fills the labels, star
 * toggles, remaining-count and countdown widgets, and collects drop rewards and enemy role icons
 * into two lists that the recycle scroll views read back by index. It then loads the deck and adds
 * the DeckArrange screen on top. The start button passes tutorial, AP and player-level checks and
 * an optional skip-scenario prompt, after which coSaveDeckMove sends the deck and DoGameStart
 * requests the quest start and fills BattleManager's static fields. isScenarioSkippable and
 * isHaveScenario are set by RefreshScreen and read later by the start path, so RefreshScreen must
 * have run before Start is pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class QuestAreaInfoScreen : ScreenBase
{
    private const int MaxCharCount = 5;

    public UIButton BackButton;
    public UIButton StartButton;
    public UIButton SweepButton;
    public UIButton RefreshCountButton;

    public UILabel labelAP;
    public UILabel labelAPText;
    public UILabel labelSweepButton;

    public UILabel labelRemainCost;

    public UILabel labelQuestNumber;
    public UILabel labelQuestName;
    public UILabel labelSummary;
    /// <summary>
    /// One toggle per star: RefreshScreen lights star i when the clear result is greater than i, so
    /// a clear result of 2 lights the first two stars and leaves the rest off.
    /// </summary>
    public UIStateToggle[] toggleStar;

    public UILabel labelRemainTime;
    public UILabel labelRemainCount;
    /// <summary>
    /// Shown only for limited and event quests, the two types that run a countdown.
    /// </summary>
    public GameObject goRemainTime;
    /// <summary>
    /// Hidden when the quest's daily limit is zero, meaning there is no play count to show.
    /// </summary>
    public GameObject goRemainCount;

    /// <summary>
    /// RefreshScreen resets this to state 0 and sets state 1 only for limited quests.
    /// </summary>
    public UIStateToggle toggleMaterial;

    public UIRecycleScrollView roleScrollview;
    public UIRecycleScrollView rewardScrollview;

    /// <summary>
    /// Distinct role icon names of every enemy in the quest's waves, in first-seen order;
    /// EventListUpdate_RoleIcon reads it by cell index.
    /// </summary>
    List<string> roleIconList = new List<string>();
    /// <summary>
    /// One pair per drop row: Key is an item id and Value an equipment id; EventListUpdate shows
    /// the item when Key is nonzero and otherwise the equipment.
    /// </summary>
    List<KeyValuePair<int, int>> rewardList = new List<KeyValuePair<int, int>>();

    public GameObject goTutorial;

    public GameObject goButtonLock;
    public UILabel labelButtonLock;

    /// <summary>
    /// True once the quest has a clear result of at least 1. The second callback of the skip prompt
    /// sets it to false, which makes DoGameStart play the quest scripts; left true, the scripts are
    /// cleared.
    /// </summary>
    private bool isScenarioSkippable = false;
    private bool isHaveScenario = false;

    /// <summary>
    /// End time of a limited or event quest; DateTime.MinValue and DateTime.MaxValue mean no
    /// countdown is started.
    /// </summary>
    private DateTime endOfQuestTime = DateTime.MinValue;
    /// <summary>
    /// Handle to the running countdown, stopped before a new one starts so only one coroutine
    /// writes labelRemainTime.
    /// </summary>
    private Coroutine remainCoroutine = null;

    /// <summary>
    /// Wires the button handlers once; RefreshCountButton uses NGUIExtensions' GameObject-taking
    /// callback rather than an EventDelegate.
    /// </summary>
    void Awake()
    {
        // button events
        EventDelegate.Add(BackButton.onClick, OnClickBackButton);
        EventDelegate.Add(StartButton.onClick, OnClickStartButton);
        EventDelegate.Add(SweepButton.onClick, OnClickSweepButton);
        NGUIExtensions.SetEventOnClick(RefreshCountButton, EventRefreshCount);

        // static words
        labelSweepButton.text = SystemString.Get("word_run_invasion");
        GlobalUtils.SetUISound(gameObject);
        // Runs after GlobalUtils.SetUISound on the whole object, so the back button's own sound
        // setting is applied last.
        BackButton.SoundCancel();
    }

    /// <summary>
    /// Rebuilds the panel on every entry; during the two tutorial victory phases it also highlights
    /// a fixed region through the header's tutorial background and shows the tutorial object.
    /// </summary>
    public override void OnEnter()
    {
        RefreshScreen();

        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_first_victory
            || MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_victory)
        {
            // tutorial
            MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(709f, -331f, 0f), 600, 600);
            goTutorial.SetActive(true);
        }
        else
        {
            goTutorial.SetActive(false);
        }
    }

    public override void OnExit()
    {
    }

    /// <summary>
    /// Tears down both scroll views' items; RefreshScreen calls this before re-initialising them
    /// with the new list counts.
    /// </summary>
    public void ReleaseScroll()
    {
        if (roleScrollview != null)
            roleScrollview.Destory();
        if (rewardScrollview != null)
            rewardScrollview.Destory();
    }

    /// <summary>
    /// If a DeckArrangeScreen exists, its deck is sent to the server behind a transparent loading
    /// overlay before the panel is left. With true the battle start follows; with false the screen
    /// stack pops. DoGameStart is started as its own coroutine rather than yielded, so this
    /// coroutine ends while the start request is still running.
    /// </summary>
    IEnumerator coSaveDeckMove(bool _bIsBattle)
    {
        var scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<DeckArrangeScreen>();
        if (scr != null)
        {
            yield return TransparentLoading.ProcessAsync(false, scr.coDeckSendAPI());
        }

        if (_bIsBattle)
        {
            StartCoroutine(DoGameStart());
        }
        else
        {
            MonoSingletonDontDestroyed<ScreenManager>.Instance.Pop();
        }
    }

    /// <summary>
    /// Public entry for outside back handling; follows the same path and the same tutorial lock as
    /// the back button.
    /// </summary>
    public void OnBack()
    {
        OnClickBackButton();
    }
    void OnClickBackButton()
    {
        // During any unfinished tutorial phase, back does nothing and the player stays on this
        // screen.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            return;

        StartCoroutine(coSaveDeckMove(false));
    }

    void OnClickStartButton()
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            // In the tutorial only the two victory phases may start a quest; any other phase
            // returns with no message. On passing, the tutorial highlight is turned off.
            if (!TutorialCheck())
                return;

            // tutorial hide
            MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(false, Vector3.zero, 300, 300);
        }
        else
        {
            // The header's AP check for the current quest; on false the start is abandoned here
            // with nothing further done.
            var isCheck = MonoStaticUI<UIStaticHeader>.Instance.isQuestAPCheck(MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);
            if (isCheck == false)
                return;

            var quest = Singleton<TableManager>.Instance.questList.GetRow(MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);
            if (quest != null)
            {
                // When the player level is below the quest's requirement, a message box is shown
                // whose first callback jumps to the Mission screen and whose second does nothing;
                // the start is aborted either way.
                if (quest.required_player_level > MonoSingleton<AccountManager>.Instance.MyPageData.level)
                {
                    MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(string.Empty,
                       SB.FormatStr(SystemString.Get("label_require_plv_quest"), quest.required_player_level),
                       SystemString.Get("label_goto_mission")
                       , SystemString.Get("word_ok")
                       , () =>
                        {
                        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Mission);
                        }
                       , () =>
                        {

                        }
                       , true);

                    return;
                }
            }
        }

        // The prompt appears only for a quest already cleared that has at least one script. Both
        // callbacks start the battle; they differ only in whether isScenarioSkippable stays true,
        // so the scripts are skipped, or becomes false, so they play.
        if (isScenarioSkippable && isHaveScenario)
        {
            MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_skip_scenario")
                , () =>
        {
            TransparentLoading.Process(true, coSaveDeckMove(true));
        }
                , () =>
        {
            isScenarioSkippable = false;
            TransparentLoading.Process(true, coSaveDeckMove(true));
        }
            , true);
        }
        else
        {
            TransparentLoading.Process(true, coSaveDeckMove(true));
        }
    }

    void OnClickSweepButton()
    {
        // The sweep runs behind a transparent loading overlay.
        TransparentLoading.Process(true, coSweepRequest());
    }
    /// <summary>
    /// Callback from the sweep request: refreshes the deck screen and only the remaining-count
    /// widgets, not the whole panel.
    /// </summary>
    void onSweeResult(int state)
    {
        DeckArrangeScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<DeckArrangeScreen>();
        if (scr != null)
        {
            scr.RefreshScreen();
        }

        RefreshRemainCount();
    }

    /// <summary>
    /// The sweep is requested with the quest's type and index only when the quest row is found; the
    /// deck is then sent and the deck screen refreshed in every case.
    /// </summary>
    IEnumerator coSweepRequest()
    {
        master_questRow row = Singleton<TableManager>.Instance.questList.GetRow(MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);
        if (row != null)
        {
            yield return MonoSingleton<APIRequest>.Instance.coQuestGetSweepList(row.type, MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex, onSweeResult);
        }

        DeckArrangeScreen scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<DeckArrangeScreen>();
        if (scr != null)
        {
            yield return scr.coDeckSendAPI();
            scr.RefreshScreen();
        }
    }

    /// <summary>
    /// Reloads the equipment list from the server, then rebuilds the whole panel.
    /// </summary>
    IEnumerator coRefreshSweepResult()
    {
        yield return MonoSingleton<APIRequest>.Instance.coPlayerGetEquipmentList();
        RefreshScreen();
    }

    IEnumerator DoGameStart()
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete)
        {
            // Cleared first so that the null check below can only pass on data stored by this
            // request's callback. In tutorial phases no request is made and whatever
            // CurrentQuestStart already holds is used.
            MonoSingleton<QuestDataProcess>.Instance.CurrentQuestStart = null;
            yield return MonoSingleton<APIRequest>.Instance.RequestAsync<Quest_QuestStart>("quest/questStart", new object[] {
                    "quest_id", MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex,
                    "deck_type", MonoSingleton<AccountManager>.Instance.CurrentDeck.deck_type
                }, x => { MonoSingleton<QuestDataProcess>.Instance.CurrentQuestStart = x.data; }, true);
        }

        if (MonoSingleton<QuestDataProcess>.Instance.CurrentQuestStart != null)
        {
            var curQuest = Singleton<TableManager>.Instance.questList.GetRow(MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);

            // Scripts are used only when skipping was not chosen and the quest has at least one
            // script.
            if (isScenarioSkippable == false && isHaveScenario)
            {
                //일단은 Text비면 안 띄우는 걸로
                if (string.IsNullOrEmpty(curQuest.script_start) == false)
                {
                    // The start script is shown as a textbox popup; its callback adds the
                    // BlackScreen screen and switches the header to the Game layout.
                    yield return UIPopup_Textbox.LoadFromFileAsync(curQuest.script_start, () =>
                {
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.BlackScreen, false);
                    MonoStaticUI<UIStaticHeader>.Instance.SetUI(ScreenState.Game);

                }, null);
                }
                BattleManager.BattleBeforeScript = curQuest.script_battle_before;
                BattleManager.BattleAfterScript = curQuest.script_battle_after;
                BattleManager.QuestEndScript = curQuest.script_end;
            }
            else
            {
                // BattleManager's script fields are static, so they are set to null here to keep a
                // previous quest's scripts from carrying over.
                BattleManager.BattleBeforeScript = null;
                BattleManager.BattleAfterScript = null;
                BattleManager.QuestEndScript = null;
            }

            // ToArray snapshots the deck's unit list now, but Select is deferred, so each
            // GetUnitData lookup runs only when BattleManager enumerates the sequence.
            BattleManager.PlayerUnitDatas = MonoSingleton<AccountManager>.Instance.CurrentDeck.player_unit.ToArray()
                .Select(x => MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(x.id));

            var waves = Singleton<TableManager>.Instance.waveDictionary[MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex];
            List<BattleManager.WaveData> waveDatas = new List<BattleManager.WaveData>();
            for (int i = 0; i < waves.Count; ++i)
            {
                BattleManager.WaveData item = new BattleManager.WaveData();
                var enemyGroup = Singleton<TableManager>.Instance.enemy_groupList.GetRow(waves[i].enemy_groupe_id);

                // An enemy group has five enemy slots; ids of zero or less are dropped by the
                // filter below.
                var enemys = new int[] { enemyGroup.enemy_id_1, enemyGroup.enemy_id_2, enemyGroup.enemy_id_3, enemyGroup.enemy_id_4, enemyGroup.enemy_id_5 };

                item.SceneName = waves[i].scene_name;
                // Deferred as well: a new UnitData is built from the enemy row each time this
                // sequence is enumerated.
                item.UnitDatas = enemys.Where(x => x > 0).Select(x => new UnitData(Singleton<TableManager>.Instance.enemyList.GetRow(x)));
                // Drops are matched by 1-based wave number. The lambda captures the loop variable
                // i, but ToArray evaluates it immediately, so each wave gets the drops for its own
                // number.
                item.DropItems = MonoSingleton<QuestDataProcess>.Instance.CurrentQuestStart.playerQuestInfo.drop.Where(x => x.wave == (i + 1)).ToArray();
                waveDatas.Add(item);
            }

            BattleManager.EnemyWaveDatas = waveDatas;

            BattleManager.LimitTime = curQuest.limit_time;

            // The screen change runs under the progress loading display.
            ProgressLoading.Process(ChangeScreenToGameProcess());

        }

    }

    /// <summary>
    /// Removes the BlackScreen added by the start script's callback before switching to the Game
    /// screen.
    /// </summary>
    IEnumerator ChangeScreenToGameProcess()
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Remove(ScreenState.BlackScreen);

        yield return MonoSingletonDontDestroyed<ScreenManager>.Instance.SetAsync(ScreenState.Game);
    }

    /// <summary>
    /// True only for the two tutorial victory phases, the only tutorial phases that may start a
    /// quest.
    /// </summary>
    bool TutorialCheck()
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_first_victory
            || MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_victory)
        {
            return true;
        }
        return false;
    }

    public void RefreshScreen()
    {
        // Compared with canRecovery below, so the refresh button shows only when the progress
        // entry reports true.
        bool bCount = true;
        var quest = Singleton<TableManager>.Instance.questList.GetRow(MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);
        toggleMaterial.SetToggleState(0);

        // Main quests show "chapter-position". With chapter_id 2 and the quest fifth in that
        // chapter's list the label reads "2-5"; if the quest is not found in the chapter list, its
        // own id is used after the dash.
        if (quest.type == GD.QuestType.toStr(QuestType.main))
        {
            string questNumberStr = string.Empty;
            int questIndex = quest.id;
            questNumberStr += SB.Str(quest.chapter_id);

            List<master_questRow> validQuestList;
            if (Singleton<TableManager>.Instance.mainQuestDictionary.TryGetValue(quest.chapter_id, out validQuestList) == true)
            {
                for (int i = 0; i < validQuestList.Count; ++i)
                {
                    if (validQuestList[i].id == quest.id)
                    {
                        questIndex = i + 1;
                        break;
                    }
                }
            }
            questNumberStr += SB.Str("-", questIndex);
            labelQuestNumber.text = questNumberStr;
        }
        else if (quest.type == GD.QuestType.toStr(QuestType.limited))
        {
            labelQuestNumber.text = string.Empty;
            toggleMaterial.SetToggleState(1);
        }
        else
        {
            labelQuestNumber.text = string.Empty;
        }

        labelQuestName.text = quest.name;
        labelAP.text = SB.Str(quest.necessary_elixir);

        // Stays 0 when the player has no progress entry for this quest.
        int clearState = 0;
        var curPlayerQuest = MonoSingleton<QuestDataProcess>.Instance.GetQuestProgress(quest.id);
        if (curPlayerQuest != null)
            clearState = curPlayerQuest.clear_result;

        for (int i = 0; i < toggleStar.Length; ++i)
        {
            toggleStar[i].SetToggleState(clearState > i ? 1 : 0);
        }

        isScenarioSkippable = clearState >= 1;
        isHaveScenario = !string.IsNullOrEmpty(quest.script_end)
            || !string.IsNullOrEmpty(quest.script_start)
            || !string.IsNullOrEmpty(quest.script_battle_after)
            || !string.IsNullOrEmpty(quest.script_battle_before);

        // Sweeping is offered only at a clear result of 3 or more.
        SweepButton.SetActive(clearState >= 3);

        QuestType questtype = GD.QuestType.toEnum(quest.type);
        // The table's daily limit applies until the player has a progress entry; after that the
        // server's maximum is used.
        int limitcnt = curPlayerQuest == null ? quest.daily_limit_count : curPlayerQuest.max_daily_limit_count;
        int buyCost = curPlayerQuest == null ? 0 : curPlayerQuest.needPfCoin;


        goRemainCount.SetActive(limitcnt != 0);
        int totalcnt = curPlayerQuest == null ? 0 : curPlayerQuest.total_count;
        int recovercnt = curPlayerQuest == null ? 0 : curPlayerQuest.recovery_count;
        // Example: limit 5, played 4 times, recovered once gives 5 - 4 + 1 = 2; a negative result
        // is clamped to 0.
        int remncnt = limitcnt - totalcnt + recovercnt;//game limit count is recover possible count
        if (remncnt < 0)
            remncnt = 0;

        if (curPlayerQuest != null && curPlayerQuest.canRecovery == bCount)
            NGUIExtensions.SetActive(RefreshCountButton, true);
        else
            NGUIExtensions.SetActive(RefreshCountButton, false);

        labelRemainCost.text = SB.Str(buyCost);

        // lockCount comes from the content lock check for the quest type's content; a positive
        // value shows the lock overlay with that count in its text.
        int lockCount = 0;
        switch (questtype)
        {
            // Main quests check the sweep content with an extra "quest_level_check" argument and
            // do not write labelRemainCount.
            case QuestType.main:
                goRemainTime.SetActive(false);
                lockCount = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.sweep), "quest_level_check");
                break;
            case QuestType.unit:
                goRemainTime.SetActive(false);
                labelRemainCount.text = SB.FormatStr(SystemString.Get("msg_few_times"), remncnt);
                lockCount = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.sweep_unit));
                break;
            case QuestType.limited:
                goRemainTime.SetActive(true);
                labelRemainCount.text = SB.FormatStr(SystemString.Get("msg_few_times"), remncnt);
                lockCount = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.limited_quest));
                // The previous countdown is stopped before the new end time replaces
                // endOfQuestTime.
                if (remainCoroutine != null)
                    StopCoroutine(remainCoroutine);
                string strRemainTime = string.Empty;
                endOfQuestTime = MonoSingleton<QuestDataProcess>.Instance.GetRemainTimeOfLimitedQuest(quest, ref strRemainTime);
                // QuestDataProcess fills strRemainTime through ref; when the returned end is
                // MinValue or MaxValue the label is left blank and no countdown starts.
                if (endOfQuestTime == DateTime.MaxValue || endOfQuestTime == DateTime.MinValue)
                    strRemainTime = string.Empty;
                else
                    remainCoroutine = StartCoroutine(coRemainTime());

                labelRemainTime.text = strRemainTime;
                break;
            // Same steps as the limited case, with the event quest's content type and end time.
            case QuestType.event_quest:
                goRemainTime.SetActive(true);
                labelRemainCount.text = SB.FormatStr(SystemString.Get("msg_few_times"), remncnt);
                lockCount = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.event_quest));

                if (remainCoroutine != null)
                    StopCoroutine(remainCoroutine);
                string strRemainTime2 = string.Empty;
                endOfQuestTime = MonoSingleton<QuestDataProcess>.Instance.GetRemainTimeOfEventQuest(quest, ref strRemainTime2);
                if (endOfQuestTime == DateTime.MaxValue || endOfQuestTime == DateTime.MinValue)
                    strRemainTime2 = string.Empty;
                else
                    remainCoroutine = StartCoroutine(coRemainTime());

                labelRemainTime.text = strRemainTime2;
                break;
            // Other quest types show no countdown and no count text, and lockCount stays 0.
            default:
                goRemainTime.SetActive(false);
                break;
        }

        if (lockCount > 0)
        {
            goButtonLock.SetActive(true);
            labelButtonLock.text = SB.FormatStr(SystemString.Get("label_menu_unlock"), lockCount);
        }
        else
        {
            goButtonLock.SetActive(false);
        }

        // Both lists are rebuilt from scratch on every refresh.
        rewardList.Clear();
        roleIconList.Clear();
        List<master_waveRow> waveList = Singleton<TableManager>.Instance.waveDictionary[quest.id];
        for (int i = 0; i < waveList.Count; ++i)
        {
            List<master_item_dropRow> itemDrop = null;
            // Drops are keyed by wave id; waves without drop rows add nothing, and the same item
            // appearing in several waves is added once per row.
            if (Singleton<TableManager>.Instance.itemDropDictionary.TryGetValue(waveList[i].id, out itemDrop) == true)
            {
                for (int j = 0; j < itemDrop.Count; ++j)
                {
                    rewardList.Add(new KeyValuePair<int, int>(itemDrop[j].item_id, itemDrop[j].equipment_id));
                }
            }

            // Role icons are kept unique with Contains; a missing enemy group or enemy row is
            // skipped.
            master_enemy_groupRow enemy_group = Singleton<TableManager>.Instance.enemy_groupList.GetRow(waveList[i].enemy_groupe_id);
            if (enemy_group != null)
            {
                master_enemyRow row = Singleton<TableManager>.Instance.enemyList.GetRow(enemy_group.enemy_id_1);
                if (row != null && roleIconList.Contains(row.role_icon) == false)
                    roleIconList.Add(row.role_icon);

                row = Singleton<TableManager>.Instance.enemyList.GetRow(enemy_group.enemy_id_2);
                if (row != null && roleIconList.Contains(row.role_icon) == false)
                    roleIconList.Add(row.role_icon);

                row = Singleton<TableManager>.Instance.enemyList.GetRow(enemy_group.enemy_id_3);
                if (row != null && roleIconList.Contains(row.role_icon) == false)
                    roleIconList.Add(row.role_icon);

                row = Singleton<TableManager>.Instance.enemyList.GetRow(enemy_group.enemy_id_4);
                if (row != null && roleIconList.Contains(row.role_icon) == false)
                    roleIconList.Add(row.role_icon);

                row = Singleton<TableManager>.Instance.enemyList.GetRow(enemy_group.enemy_id_5);
                if (row != null && roleIconList.Contains(row.role_icon) == false)
                    roleIconList.Add(row.role_icon);
            }
        }

        // The old scroll items are released, then each view is sized to its list's count; its
        // callback fills each cell from that list by index.
        ReleaseScroll();

        rewardScrollview.Init("UI/Prefab/RewardIcon", rewardList.Count, EventListUpdate, true);
        rewardScrollview.InitPosition(false);
        roleScrollview.Init("UI/Prefab/RoleIcon", roleIconList.Count, EventListUpdate_RoleIcon, true);
        roleScrollview.InitPosition(false);

        // Loading the deck runs last; coGetDeckProcess also adds the DeckArrange screen.
        TransparentLoading.Process(true, coGetDeckProcess(quest.deck_type));
    }

    /// <summary>
    /// endSpan is measured once against server time; each tick subtracts the real seconds elapsed
    /// since then. Example: 2 hours left at start shows 01:59:30 after 30 seconds. Days are folded
    /// into hours, so 1 day 3 hours shows 27. A zero hour or minute prints as 0, a zero second as
    /// 00, and negative values appear in parentheses once the end has passed. The loop runs until
    /// RefreshScreen stops it or the object is deactivated.
    /// </summary>
    IEnumerator coRemainTime()
    {
        float lastTime = Time.realtimeSinceStartup;
        TimeSpan endSpan = (endOfQuestTime - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime);
        while (true)
        {
            float elapsSecond = (float)endSpan.TotalSeconds - (Time.realtimeSinceStartup - lastTime);
            DateTime dt = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime.AddSeconds((double)elapsSecond);
            TimeSpan ts = dt - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
            int nHour = 24 * ts.Days + ts.Hours;
            string strRemainTime = SB.Str(String.Format("{0:00;(#,#0);0}:{1:00;(#0);0}:{2:00;(#0);00}", nHour, ts.Minutes, ts.Seconds));
            labelRemainTime.text = strRemainTime;
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Once the tutorial is complete the deck is fetched from the server. During the tutorial a
    /// tutorial deck is set locally, and in the quest_second_arrange phase a tutorial text starts
    /// without being awaited, so DeckArrange is added while it plays and EndTutorialScript finds
    /// that screen when the text ends.
    /// </summary>
    IEnumerator coGetDeckProcess(int deck_type)
    {
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete)
        {
            // Request to APIServer.
            yield return MonoSingleton<APIRequest>.Instance.coUnitGetPlayerDeck(deck_type);
        }
        else
        {
            MonoSingleton<TutorialDataProcess>.Instance.TutorialDeckSetting(deck_type);

            if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_arrange)
            {
                StartCoroutine(UIPopup_Textbox.LoadFromFileAsync("tutorial_start_10", null, EndTutorialScript));
            }
        }

        MonoSingletonDontDestroyed<GD>.Instance.SetDeckArrangeScreenString(deck_type, 0, MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Add(ScreenState.DeckArrange);
    }

    /// <summary>
    /// Runs when the tutorial text ends: restores this screen's header, puts the deck screen into
    /// its tutorial arrangement if present, and replays this screen's BGM.
    /// </summary>
    private void EndTutorialScript()
    {
        MonoStaticUI<UIStaticHeader>.Instance.SetUI(ScreenState.QuestAreaInfo);
        var scr = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<DeckArrangeScreen>();
        if (scr != null)
        {
            scr.SetTutorialArrange();
        }
        MonoSingletonDontDestroyed<ScreenManager>.Instance.PlayScreenBGM(ScreenState.QuestAreaInfo);
    }

    /// <summary>
    /// An item id takes precedence over an equipment id; if both are zero no content is set, but
    /// the icon is still resized and its count hidden.
    /// </summary>
    private void EventListUpdate(GameObject go, int index)
    {
        RewardIcon item = go.GetComponent<RewardIcon>();
        if (item != null)
        {
            if (rewardList[index].Key != 0)
                item.SetItem(rewardList[index].Key, 1, Singleton<GlobalUtils>.Instance.cbTabItemDetail, false);
            else if (rewardList[index].Value != 0)
                item.SetEquipment(rewardList[index].Value, 1, Singleton<GlobalUtils>.Instance.cbTabEquipmentDetail, false);

            item.SetSize(0.65f);
            item.SetDisableItemCount();
        }
    }

    /// <summary>
    /// Fills a role icon cell with the icon name at the same index in roleIconList.
    /// </summary>
    private void EventListUpdate_RoleIcon(GameObject go, int index)
    {
        var item = go.GetComponent<RoleIcon>();
        if (item != null)
            item.Set(roleIconList[index]);
    }

    /// <summary>
    /// Opens the refresh-count purchase popup in Quest mode with the progress entry's coin cost. OK
    /// sends the recovery request and then updates the count widgets; Buy opens the VIP shop on its
    /// platform-coin menu. curPlayerQuest is dereferenced directly, relying on the button being
    /// shown only when a progress entry exists.
    /// </summary>
    private void EventRefreshCount(GameObject go)
    {
        var quest = Singleton<TableManager>.Instance.questList.GetRow(MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);
        var curPlayerQuest = MonoSingleton<QuestDataProcess>.Instance.GetQuestProgress(quest.id);

        UIPopup_PvPBuyRefreshCount pop = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBuyRefreshCount>(PopupType.PvPBuyRefreshCount);
        if (pop != null)
        {
            pop.Set(UIPopup_PvPBuyRefreshCount.Type.Quest, (x) =>
            {
                if (x == (int)UIPopup_PvPBuyRefreshCount.ResultStatus.OK)
                {
                    TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coQuestRecoveryLimitCount(quest.id, xRecovery =>
                    {
                        RefreshRemainCount();
                    }));
                }
                else if (x == (int)UIPopup_PvPBuyRefreshCount.ResultStatus.Buy)
                {
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = VipShopMenu.platform_coin;
                    MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop);
                }
            }, curPlayerQuest.needPfCoin);
        }
    }

    /// <summary>
    /// Repeats the remaining-count math from RefreshScreen for the count label, cost label and
    /// refresh button only, leaving stars, lock and countdown untouched; the two must stay in step
    /// if the formula changes.
    /// </summary>
    private void RefreshRemainCount()
    {
        bool bCount = true;

        var quest = Singleton<TableManager>.Instance.questList.GetRow(MonoSingleton<QuestDataProcess>.Instance.CurQuestIndex);
        var curPlayerQuest = MonoSingleton<QuestDataProcess>.Instance.GetQuestProgress(quest.id);

        int totalCount = curPlayerQuest == null ? 0 : curPlayerQuest.total_count;
        int recoveryCount = curPlayerQuest == null ? 0 : curPlayerQuest.recovery_count;
        int limitcnt = curPlayerQuest == null ? quest.daily_limit_count : curPlayerQuest.max_daily_limit_count;
        int remncnt = limitcnt - totalCount + recoveryCount;//game use

        if (remncnt < 0)
            remncnt = 0;

        if (curPlayerQuest != null && curPlayerQuest.canRecovery == bCount)
            NGUIExtensions.SetActive(RefreshCountButton, true);
        else
            NGUIExtensions.SetActive(RefreshCountButton, false);

        labelRemainCount.text = SB.FormatStr(SystemString.Get("msg_few_times"), remncnt);
        labelRemainCost.text = SB.Str(curPlayerQuest == null ? 0 : curPlayerQuest.needPfCoin);
    }
}
