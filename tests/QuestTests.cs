extern alias server;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using GameServer = server::GameServerStandIn.GameServer;

/// <summary>
/// Quests, battle, PvP and ranking through the client's coroutines and data processes against the
/// server stand-in, and the rules they rest on.
/// </summary>
[Collection("game")]
public class QuestTests
{
    private readonly GameFixture game;

    public QuestTests(GameFixture fixture)
    {
        game = fixture;
        game.ResetServer();
        MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase = TutorialDataProcess.Phase.complete;
        MonoSingleton<AccountManager>.Instance.CurrentDeck = new PlayerDeck { id = 1, deck_type = 1 };
    }

    private static QuestDataProcess Quests
    {
        get { return MonoSingleton<QuestDataProcess>.Instance; }
    }

    private static PvPDataProcess Pvp
    {
        get { return MonoSingleton<PvPDataProcess>.Instance; }
    }

    private static APIRequest Api
    {
        get { return MonoSingleton<APIRequest>.Instance; }
    }

    /// <summary>quest/questStart as QuestAreaInfoScreen.DoGameStart sends it.</summary>
    private IEnumerator QuestStart(int questId)
    {
        Quests.CurQuestIndex = questId;
        Quests.CurrentQuestStart = null;
        return Api.RequestAsync<Quest_QuestStart>("quest/questStart", new object[] {
            "quest_id", questId, "deck_type", 1 }, x => { Quests.CurrentQuestStart = x.data; }, true);
    }

    /// <summary>quest/questResult as BattleManager.ProcessBattleFinish reports it.</summary>
    private IEnumerator QuestResult(bool isVictory, int clearResult)
    {
        Quests.CurrentQuestResult = null;
        return Api.RequestAsync("quest/questResult", new object[8] { "quest_id", Quests.CurQuestIndex, "status", isVictory ? 1 : 0,
            "deck_type", MonoSingleton<AccountManager>.Instance.CurrentDeck.deck_type, "clear_result", clearResult },
            delegate(Quest_QuestResult x) { Quests.CurrentQuestResult = x.data; });
    }

    private static int ServerInt(string field)
    {
        return int.Parse(GameServer.State.Player[field].ToString());
    }

    // ---------------------------------------------------------------- quest jobs

    [Fact]
    public void QuestListStartResultClearsTheQuestAndGivesTheRewards()
    {
        game.Run(Api.coQuestGetQuestList(GD.QuestType.toStr(QuestType.main)));
        Assert.Null(Quests.GetClearMainQuestList(201));
        Assert.NotNull(Quests.GetClearMainQuestList(201, false));
        int ap = ServerInt("action_point_now");

        game.Run(QuestStart(201));
        Assert.Equal(ap - 8, ServerInt("action_point_now"));
        // The drops go to the waves of the wave table, as DoGameStart matches them.
        Assert.Equal(2, Singleton<TableManager>.Instance.waveDictionary[201].Count);
        Assert.All(Quests.CurrentQuestStart.playerQuestInfo.drop, d => Assert.Equal(2, d.wave));

        // A player of level 7 (1650 exp), as the client knows it.
        GameServer.State.Player["exp"] = 1650;
        GameServer.State.Player["level"] = 7;
        MonoSingleton<AccountManager>.Instance.MyPageData = new PlayerData { level = 7 };
        game.Run(QuestResult(true, 3));
        QuestResultData result = Quests.CurrentQuestResult;
        Assert.Equal(1, result.playerQuest.clear_count);
        Assert.Equal(3, result.playerQuest.clear_result);
        Assert.Equal(80, result.exp);
        Assert.Equal(50000 + 800, result.playerData.game_coin_1);
        Assert.Contains(result.playerQuestInfo.drop, d => d.equipment_id == 3);
        // 1650 + 80 exp is level 8 (master_player_exp), with its AP maximum and the Colosseo, which
        // the level-up popup names; the level missions follow.
        Assert.Equal(8, result.playerData.level);
        Assert.Equal(85, result.playerData.action_point_max);
        Assert.Equal("Colosseo unlocked!\n", MonoSingleton<ContentsDataProcess>.Instance.GetContentUnlockString());
        game.Run(Api.coMissionGetPlayerMissionList());
        Assert.Equal(8, MonoSingleton<MissionDataProcess>.Instance.MissionDataList.Find(m => m.mission_id == 6).progress);
        // Aria's sword gains the equipment exp; master_equipment's proficiency 0 is reached.
        PlayerUnitEquipment sword = Assert.Single(result.playerUnitEquipment);
        Assert.Equal(5, sword.proficiency);
        Assert.Equal(1, sword.is_master);

        game.Run(Api.coQuestGetQuestList(GD.QuestType.toStr(QuestType.main)));
        Assert.NotNull(Quests.GetClearMainQuestList(201));
        Assert.NotNull(Quests.GetClearMainQuestList(202, false));
    }

    [Fact]
    public void SweepAndLimitRecovery()
    {
        game.Run(Api.coQuestGetQuestList(GD.QuestType.toStr(QuestType.main)));
        int state = -1;
        game.Run(Api.coQuestGetSweepList("main", 101, s => state = s));
        Assert.Equal(0, state);
        Assert.Equal(2, Quests.GetQuestProgress(101).total_count);
        Assert.Equal(ServerInt("action_point_now"), MonoSingleton<AccountManager>.Instance.MyPageData.action_point_now);

        // Three daily attempts of the limited quest, the last one swept: a refill gives one more.
        GameServer.State.Find("quests", "quest_id", 601)["clear_result"] = 3;
        GameServer.State.Find("quests", "quest_id", 601)["total_count"] = 2;
        game.Run(Api.coQuestGetQuestList(GD.QuestType.toStr(QuestType.limited)));
        game.Run(Api.coQuestGetSweepList("limited", 601, s => state = s));
        Assert.True(Quests.GetQuestProgress(601).canRecovery);

        PlayerQuest refilled = null;
        game.Run(Api.coQuestRecoveryLimitCount(601, q => refilled = q));
        Assert.Same(refilled, Quests.GetQuestProgress(601));
        Assert.Equal(1, refilled.recovery_count);
        Assert.False(refilled.canRecovery);
        Assert.Equal(3000 - 50, MonoSingleton<AccountManager>.Instance.MyPageData.pf_coin_1);
    }

    [Fact]
    public void RefusedQuestResultLeavesItUnset()
    {
        // A result without a start: the server refuses it and the callback is not called.
        game.Run(QuestResult(true, 3));

        Assert.True(game.Logged("code:2004 "));
        Assert.Null(Quests.CurrentQuestResult);
    }

    // ---------------------------------------------------------------- quest rules

    private static PlayerQuest Progress(int questId, int clearCount)
    {
        return new PlayerQuest { id = questId, quest_id = questId, clear_count = clearCount, total_count = clearCount };
    }

    /// <summary>QuestDataProcess's chapter unlocks: the highest chapter of the main list, the first
    /// quest of a chapter, the last area of a chapter.</summary>
    [Fact]
    public void ChapterUnlocks()
    {
        QuestDataProcess quests = new GameObject("quests").AddComponent<QuestDataProcess>();

        quests.SetMainQuestList(new List<PlayerQuest> { Progress(101, 1), Progress(102, 1), Progress(103, 0) });
        Assert.Equal(1, quests.MaxChapterNo);
        Assert.False(quests.IsBeginChapterOfMainQuest());

        // A list reaching chapter 2 raises the chapter; its quest not yet played is a chapter start.
        quests.SetMainQuestList(new List<PlayerQuest> { Progress(103, 1), Progress(201, 0) });
        Assert.Equal(2, quests.MaxChapterNo);
        Assert.True(quests.IsBeginChapterOfMainQuest());
        quests.getMainQuestList()[1].total_count = 1;
        Assert.False(quests.IsBeginChapterOfMainQuest());

        // A shorter list never lowers it.
        quests.SetMainQuestList(new List<PlayerQuest> { Progress(101, 1) });
        Assert.Equal(2, quests.MaxChapterNo);

        Assert.True(quests.IsLastQuestInChapter(103));
        Assert.False(quests.IsLastQuestInChapter(102));
        Assert.True(quests.IsLastQuestInChapter(202));
    }

    /// <summary>QuestDataProcess's unit quest unlocks: the required quest (main or unit) and the fealty.</summary>
    [Fact]
    public void UnitQuestUnlocks()
    {
        QuestDataProcess quests = Quests;
        CharacterDataProcess chars = MonoSingleton<CharacterDataProcess>.Instance;
        chars.AddOrRefreshChar(new PlayerUnit { id = 1, unit_id = 1001, level = 1, fealty = 0 });

        // main prerequisite 102 not cleared
        quests.SetMainQuestList(new List<PlayerQuest> { Progress(101, 1), Progress(102, 0) });
        Assert.False(quests.IsUnlockUnitQuest(501));

        // prerequisite cleared, fealty below the proposal's 10
        quests.SetMainQuestList(new List<PlayerQuest> { Progress(101, 1), Progress(102, 1) });
        Assert.False(quests.IsUnlockUnitQuest(501));

        // prerequisite cleared and fealty reached
        chars.AddOrRefreshChar(new PlayerUnit { id = 1, unit_id = 1001, level = 1, fealty = 10 });
        Assert.True(quests.IsUnlockUnitQuest(501));

        // unit prerequisite 501, no proposal for 502: only the clear of 501 counts
        quests.SetUnitQuestList(new List<PlayerQuest> { Progress(501, 0) });
        Assert.False(quests.IsUnlockUnitQuest(502));
        quests.SetUnitQuestList(new List<PlayerQuest> { Progress(501, 1) });
        Assert.True(quests.IsUnlockUnitQuest(502));

        // an unknown quest
        Assert.False(quests.IsUnlockUnitQuest(9999));
    }

    /// <summary>A limited quest while it has no progress: it stays open to midnight after its last
    /// open day, into the next month if need be, and allows its own row's daily attempts.</summary>
    [Fact]
    public void LimitedQuestEndAndDailyLimit()
    {
        GlobalGameDataProcess global = MonoSingleton<GlobalGameDataProcess>.Instance;
        long time = global.realServerTimeStamp;
        int selected = Quests.CurQuestIndex;
        try
        {
            // Tuesday 30 April, noon: quest 601, closed on Sundays, runs to Sunday 5 May 00:00.
            global.SetServerTime(GlobalUtils.DateTimeToUnixTime(new DateTime(2024, 4, 30, 12, 0, 0)));
            string remain = null;
            Assert.Equal(new DateTime(2024, 5, 5), Quests.GetRemainTimeOfLimitedQuest(Singleton<TableManager>.Instance.questList.GetRow(601), ref remain));
            Assert.StartsWith("108:", remain);

            // Another quest selected, as on the sweep list: unit quest 511 still has its 3.
            Quests.CurQuestIndex = 101;
            Assert.Equal(3, Quests.GetMaxDailyLimitCount(511));
        }
        finally
        {
            global.SetServerTime(time);
            Quests.CurQuestIndex = selected;
        }
    }

    // ---------------------------------------------------------------- battle

    /// <summary>
    /// The battle's own rules that need no assets: the waves of a quest from the tables become enemy
    /// units whose stats the buffs change (HPUp rates add up, Swiftness divides the turn delay,
    /// Slowness multiplies it).
    /// </summary>
    [Fact]
    public void BattleUnitsFromTheWavesAndTheirBuffs()
    {
        TableManager tables = Singleton<TableManager>.Instance;
        master_waveRow wave = tables.waveDictionary[103][1];
        master_enemy_groupRow group = tables.enemy_groupList.GetRow(wave.enemy_groupe_id);
        UnitData enemy = new UnitData(tables.enemyList.GetRow(group.enemy_id_1));

        BattleActor actor = new GameObject("enemy").AddComponent<BattleActor>();
        actor.Team = BattleActor.TeamType.Enemy;
        actor.UnitData = enemy;
        actor.SetUnitState();
        int baseHp = actor.BaseMaxHP;
        float baseDelay = actor.BaseTurnDelay;
        Assert.Equal(baseHp, actor.HP);

        actor.Buffs.Add(new BattleActor.BuffData { Type = BattleActor.BuffType.HPUp, Rate = 0.2f });
        actor.Buffs.Add(new BattleActor.BuffData { Type = BattleActor.BuffType.HPUp, Rate = 0.2f });
        float rate = 1f;
        rate += 0.2f; // each HPUp buff adds its rate
        rate += 0.2f;
        Assert.Equal(Mathf.CeilToInt(baseHp * rate), actor.MaxHP);

        actor.Buffs.Add(new BattleActor.BuffData { Type = BattleActor.BuffType.Swiftness, Rate = 0.25f });
        Assert.Equal(baseDelay / 1.25f, actor.TurnDelay, 3);
        actor.Buffs.Add(new BattleActor.BuffData { Type = BattleActor.BuffType.Slowness, Rate = 0.5f });
        Assert.Equal(baseDelay / 1.25f * 1.5f, actor.TurnDelay, 3);

        // A skill's timeline started again before its last run ends keeps the targets set for the new run.
        Timeline timeline = new GameObject("skill").AddComponent<Timeline>();
        timeline.Keyframes.Add(timeline.gameObject.AddComponent<TimelineAction>());
        timeline.Play();
        timeline.Targets.Add(actor, 1);
        timeline.Play();
        Assert.Equal(new[] { actor }, timeline.Targets.Actors());
        UnityEngine.Object.Destroy(timeline.gameObject);
    }

    // ---------------------------------------------------------------- pvp

    /// <summary>
    /// Runs PvPDataProcess.BattleProcess up to the switch to the game screen, which needs the loading
    /// overlay (absent here, as are the message box prefabs): only those stops are allowed.
    /// </summary>
    private void RunBattleProcess(bool isReplay)
    {
        game.Exceptions.Clear();
        bool done = false;
        Api.StartCoroutine(Then(Pvp.BattleProcess(isReplay), () => done = true));
        Engine.RunUntil(() => done || game.Exceptions.Count > 0, 2000);
        foreach (Exception e in game.Exceptions)
            Assert.True(GameFixture.IsMissingPrefab(e) || e.StackTrace.Contains("ProgressLoading.Process"), e.ToString());
    }

    private static IEnumerator Then(IEnumerator co, Action end)
    {
        yield return co;
        end();
    }

    private void ArenaTop()
    {
        game.Run(Api.coPvpTop());
        MonoSingleton<AccountManager>.Instance.CurrentDeck = new PlayerDeck { id = 2, deck_type = 2, player_unit = new PlayerDeckUnitList() };
    }

    private void Choose(int targetId)
    {
        Pvp.TargetPlayerData = Pvp.GetEnemyPlayer(targetId);
        Pvp.TargetPlayerDeck = Pvp.GetEnemyDeck(targetId);
    }

    [Fact]
    public void PvpStartReserveThenResultWithItsSeed()
    {
        ArenaTop();
        Assert.Equal(120, Pvp.MyDataInfo.rank);
        Assert.Equal(new[] { 110, 115, 130 }, Pvp.EnemyList.Select(x => x.colosseo_rank));
        Assert.Equal(1, Pvp.RankerInfo[0].rank);

        Choose(9101);
        Pvp.BattleForce = 0;
        game.Run(Api.coPvPStartReserve(Pvp.TargetPlayerData.id, Pvp.TargetPlayerData.player_type));
        Assert.False(game.Logged("code:2"));

        RunBattleProcess(false);
        Assert.InRange(Pvp.BattleSeed, 1, 1000);
        Assert.False(Pvp.IsReplay);
        Assert.Equal(BattleManager.BattleModeType.PvP, BattleManager.BattleMode);
        Assert.Equal(2, BattleManager.EnemyWaveDatas[0].UnitDatas.Count());

        game.Run(Api.coPvpColosseoResult(1, Pvp.BattleSeed, Pvp.BattleForce));
        Assert.Equal(120, Pvp.CurrentResult.before_record);
        Assert.Equal(110, Pvp.CurrentResult.after_record);
        Assert.False(Pvp.CurrentResult.update_best_record);
    }

    [Fact]
    public void PvpBattleNeedsTheOpponentsDeck()
    {
        ArenaTop();
        BattleManager.BattleMode = BattleManager.BattleModeType.Quest;
        Pvp.TargetPlayerDeck = null;

        RunBattleProcess(false);

        Assert.Equal(BattleManager.BattleModeType.Quest, BattleManager.BattleMode);
    }

    [Fact]
    public void PvpHistoryReplayAndRematch()
    {
        ArenaTop();
        Choose(9102);
        game.Run(Api.coPvPStartReserve(9102, 1));
        Pvp.BattleForce = 0;
        Pvp.BattleSeed = 0;
        RunBattleProcess(false);
        int seed = Pvp.BattleSeed;
        game.Run(Api.coPvpColosseoResult(0, seed, 0));

        // the replay fights the recorded decks with the recorded seed
        Pvp.BattleSeed = 0;
        game.Run(Api.coPvpReplay(1));
        Assert.Equal(seed, Pvp.BattleSeed);
        Assert.Equal("Rival B", Pvp.CurrentReplay.target_player_name);
        RunBattleProcess(true);
        Assert.True(Pvp.IsPvPReplay());
        Assert.Equal(seed, Pvp.BattleSeed);
        Assert.Equal(9102, BattleManager.EnemyWaveDatas[0].UnitDatas.First().Data.player_id);

        // the rematch makes the record's opponent the target again
        Pvp.TargetPlayerData = null;
        game.Run(Api.coPvpRematch(1));
        Assert.Equal(9102, Pvp.TargetPlayerData.id);
        Assert.Equal(9102, Pvp.TargetPlayerDeck.player_id);

        // a ranker's latest replay
        bool replayed = false;
        game.Run(Api.coPvPPlayerLatestReplay(9001, () => replayed = true));
        Assert.True(replayed);
        Assert.Equal(321, Pvp.BattleSeed);
        Assert.Equal(3, Pvp.PlayerDeck.player_unit.ToArray().Length);
    }

    [Fact]
    public void PvpBuyMatchesAndRefreshOpponents()
    {
        ArenaTop();
        GameServer.State.Player["pvp_point"] = 0;
        game.Run(Api.coPvpAddColosseoPoint());
        Assert.Equal(5, Pvp.MyDataInfo.colosseo_point_now);
        Assert.Equal(3000 - 50, MonoSingleton<AccountManager>.Instance.MyPageData.pf_coin_1);

        // the first refresh is free and shifts the opponents; the next one costs
        Assert.Equal(0, Pvp.MainData.nextUpdateListUsePfCoin);
        game.Run(Api.coPvpUpdateTargetList());
        Assert.Equal(new[] { 115, 130, 140 }, Pvp.EnemyList.Select(x => x.colosseo_rank));
        Assert.Equal(50, Pvp.MainData.nextUpdateListUsePfCoin);
    }

    // ---------------------------------------------------------------- ranking

    [Fact]
    public void RankingListRead()
    {
        // The ranking screen is a prefab; its component is put in place of the loaded screen.
        RankingScreen screen = new GameObject("ranking").AddComponent<RankingScreen>();
        ScreenManager screens = MonoSingletonDontDestroyed<ScreenManager>.Instance;
        var loaded = (IDictionary)typeof(ScreenManager).GetField("loadedScreens", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screens);
        loaded[ScreenState.Ranking] = screen;
        try
        {
            game.Run(Api.coRankGetList((byte)RankingScreen.RankType.Colosseo, 0));
            var data = (Dictionary<RankingScreen.TopMenuType, List<RankData>>)typeof(RankingScreen)
                .GetField("m_dicRankData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
            List<RankData> top = data[RankingScreen.TopMenuType.Top];
            Assert.Equal(new[] { 1, 2, 3, 110, 115, 120, 130, 140 }, top.Select(x => x.rank));
            Assert.Contains(data[RankingScreen.TopMenuType.Self], x => x.player_id == 1 && x.rank == 120);
        }
        finally
        {
            loaded.Remove(ScreenState.Ranking);
        }
    }
}
