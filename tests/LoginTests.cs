extern alias server;

using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using GameServer = server::GameServerStandIn.GameServer;
using Phase = TutorialDataProcess.Phase;

/// <summary>
/// Title to my page: terms, server list, login, server select, batch download, the continue code,
/// the SNS link, maintenance, home and badges, and the tutorial from the opening to complete,
/// through the APIRequest coroutines and the data processes against the server stand-in.
/// </summary>
[Collection("game")]
public class LoginTests
{
    private readonly GameFixture game;

    public LoginTests(GameFixture fixture)
    {
        game = fixture;
        game.ResetServer();
        MonoSingleton<AccountManager>.Instance.LoginData = new PlayerManage();
        MonoSingleton<GameSettingManager>.Instance.serverList.Clear();
        MonoSingletonDontDestroyed<GetDeviceID>.Instance.Init();
    }

    private static APIRequest Api
    {
        get { return MonoSingleton<APIRequest>.Instance; }
    }

    /// <summary>Server list, first login, login again with the saved local id, server select.</summary>
    private void LogIn(int serverId)
    {
        game.Run(Api.coServerIndex());
        game.Run(Api.coLogin(0));
        game.Run(Api.coLogin(MonoSingleton<AccountManager>.Instance.UserID));
        game.Run(Api.coServerSelect(serverId));
    }

    [Fact]
    public void LoginWithLocalIdAndServerSelectFillAccountAndMyPage()
    {
        MonoSingleton<CharacterDataProcess>.Instance.CharList.Clear();
        // A profile kept on the device with no per-server list yet, as the title loads it.
        GlobalUtils.SetLocalData("local_user_data", "{\"player_id\":1}");
        MonoSingleton<AccountManager>.Instance.LoadLocalUserData();
        LogIn(2);

        AccountManager account = MonoSingleton<AccountManager>.Instance;
        Assert.Equal(new[] { 1, 2 }, MonoSingleton<GameSettingManager>.Instance.serverList.Keys);
        Assert.False(game.Logged("code:2004"));
        Assert.Equal(2, account.LoginData.login_count);
        Assert.Equal(2, account.ServerIndex);
        Assert.Equal("Player", account.MyPageData.name);
        account.RefreshLocalId();
        Assert.Equal(1, account.UserID);

        // The player's units arrive on the way in, and the server's level is kept on the device
        // for the title's server list.
        Assert.Equal(GameServer.State.List("units").Count, MonoSingleton<CharacterDataProcess>.Instance.CharList.Count);
        Assert.Equal(account.MyPageData.level, account.GetLocalServerData(2).level);
    }

    [Fact]
    public void TermsPageIsHandedOn()
    {
        string html = null;

        game.Run(Api.coPrivacyPolicyView(x => html = x));

        Assert.False(string.IsNullOrEmpty(html));
    }

    [Fact]
    public void BatchDownloadMarksTheAccount()
    {
        LogIn(1);

        game.Run(Api.coBootAllDownload());
        game.Run(Api.coServerSelect(1));

        Assert.Equal(1, MonoSingleton<AccountManager>.Instance.LoginData.is_all_download);
    }

    [Fact]
    public void ContinueCodeIsIssuedConfirmedAndConnected()
    {
        string code = null;
        BasicInfo wrong = new BasicInfo();
        BasicInfo found = null;

        game.Run(Api.coDataCode(x => code = x));

        // A fresh device takes the account over with the code, then logs in to it.
        PlayerPrefs.DeleteAll();
        MonoSingleton<AccountManager>.Instance.LoginData = new PlayerManage();
        game.Run(Api.coDataConfirm("NOCODE", x => wrong = x));
        game.Run(Api.coDataConfirm(code, x => found = x));
        game.Run(Api.coDataConnect(code, found.id));
        MonoSingleton<AccountManager>.Instance.RefreshLocalId();
        game.Run(Api.coLogin(MonoSingleton<AccountManager>.Instance.UserID));

        Assert.Null(wrong);
        Assert.Equal("Player", found.name);
        Assert.False(game.Logged("code:2001"));
        Assert.False(game.Logged("code:2004"));
        Assert.Equal(1, MonoSingleton<AccountManager>.Instance.UserID);
    }

    [Fact]
    public void SnsLinkIsAccepted()
    {
        game.Run(Api.coDataLoginSNS(2));

        // Accepted, it goes on to the web view popup (no prefab here).
        Assert.True(game.Logged("code:0"));
        Assert.True(game.StoppedAtMissingPrefab);
    }

    [Fact]
    public void HomeIndexRefreshesMyPageAndBadges()
    {
        LogIn(1);
        GameServer.State.Player["level"] = 9;
        Home_Badge.Data badges = null;

        game.Run(Api.coHomeIndex(true));
        Assert.Equal("home/badge", GameServer.LastRequest.Action);
        game.Run(Api.coHomeBadge(x => badges = x));

        Assert.Equal(9, MonoSingleton<AccountManager>.Instance.MyPageData.level);
        Assert.Equal(5, MonoSingleton<MyPageDataProcess>.Instance.Facilities.Count);
        Assert.True(badges.presentBadge);
        Assert.True(badges.colosseoBadge);
    }

    [Fact]
    public void NewPlayerTakesTheTutorialFromTheOpeningToComplete()
    {
        TutorialDataProcess tutorial = MonoSingleton<TutorialDataProcess>.Instance;
        GameServer.State.Player["tutorial_status"] = (int)Phase.opening;
        LogIn(1);

        // The opening battle's setup builds its fixed units, then stops at the battle screen (a prefab).
        game.Run(tutorial.BattleProcess());
        Assert.Equal(new[] { 6, 8, 7 }, BattleManager.PlayerUnitDatas.Select(x => x.Base.id));
        Assert.Equal(13, BattleManager.EnemyWaveDatas.SelectMany(x => x.UnitDatas).Count());

        // The loading overlay (a prefab) in place, so that the calls NextPhase starts run.
        FieldInfo overlayField = typeof(TransparentLoading).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        TransparentLoading overlay = new GameObject("TransparentLoading").AddComponent<TransparentLoading>();
        typeof(TransparentLoading).GetField("BackgroundWidget", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(overlay, overlay.gameObject.AddComponent<UIWidget>());
        overlayField.SetValue(null, overlay);
        MyPageScreen home = new GameObject("MyPage").AddComponent<MyPageScreen>();
        WorldActor actor = new GameObject("WorldActor").AddComponent<WorldActor>();
        actor.WorldCharData = new WorldCharData(WorldActorIcon.adv, MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(1));
        MonoSingleton<WorldCharManager>.Instance.WorldActorList.Add(actor);
        try
        {
            // The opening battle's steps (its map and prefabs don't exist), then its exit's fetch.
            for (Phase next = Phase.opening_point2; next <= Phase.playername; next++)
                Take(Call(() => tutorial.NextPhase()), next);
            game.Run(Api.coTutorialGetData());

            // My page: the name popup and the tips are prefabs, so their OK is pressed here; the
            // fealty and request steps are taps on a character; the other home steps save at once.
            Take(Call(home.OnEnter), Phase.playername);
            Take(Call(() => home.OnTutorialName("Hero")), Phase.inspection_scenario);
            Take(Call(() => home.OnTutorialTip(0)), Phase.inspection_fealtyup);
            Take(Call(() => actor.OnActorPressed()), Phase.facility_scenario);
            Take(Call(() => home.OnTutorialTip(0)), Phase.facility_create);
            Take(Call(() => actor.OnActorPressed()), Phase.quest_first_victory);

            // Away from my page: the quest battles (maps, prefabs) save their step as they end; the
            // gacha draws; the second deck is saved; the unit screen's profile event saves its step.
            home.gameObject.SetActive(false);
            Take(Api.coTutorialSetData(string.Empty), Phase.gacha_scenario);
            home.gameObject.SetActive(true);
            Take(Call(home.OnEnter), Phase.gacha_execute);
            home.gameObject.SetActive(false);
            Take(Api.coGachaExecute(1, 1), Phase.quest_second_scenario);
            home.gameObject.SetActive(true);
            Take(Call(home.OnEnter), Phase.quest_second_arrange);
            home.gameObject.SetActive(false);
            Take(Api.coDeckUpdatePlayerDeck(1, "1," + tutorial.TutorialGachaUnit.id + ",0,0,0"), Phase.quest_second_victory);
            Take(Api.coTutorialSetData(string.Empty), Phase.fragment_scenario);
            home.gameObject.SetActive(true);
            Take(Call(home.OnEnter), Phase.end_scenario);
            home.gameObject.SetActive(false);
            Take(Call(() => tutorial.NextPhase()), Phase.notice);
            home.gameObject.SetActive(true);
            Take(Call(home.OnEnter), Phase.complete);
        }
        finally
        {
            overlayField.SetValue(null, null);
            MonoSingleton<WorldCharManager>.Instance.WorldActorList.Clear();
            UnityEngine.Object.Destroy(overlay.gameObject);
            UnityEngine.Object.Destroy(home.gameObject);
            UnityEngine.Object.Destroy(actor.gameObject);
        }

        // Complete on both sides with the chosen name; the quest list is no longer held back.
        Assert.Equal("Hero", (string)GameServer.State.Player["name"]);
        game.Run(Api.coServerSelect(1));
        Assert.Equal(Phase.complete, tutorial.NEXT_TutorialPhase);
        game.Run(Api.coQuestGetQuestList(GD.QuestType.toStr(QuestType.main)));
        Assert.True(game.Logged("code:0"));
    }

    /// <summary>Runs what takes a tutorial step (it may stop at a prefab) and the frames until the
    /// client's phase is next, then a frame for my page to play it; the server has saved the same.</summary>
    private void Take(IEnumerator step, Phase next)
    {
        game.Run(step);
        Assert.True(Engine.RunUntil(() => MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == next, 2000),
            "at " + MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase + ", not " + next);
        Engine.RunUntil(() => false, 2);
        Assert.Equal(next == Phase.complete ? 0 : (int)next - 1, (int)GameServer.State.Player["tutorial_status"]);
        Assert.True(game.Exceptions.TrueForAll(GameFixture.IsMissingPrefab), string.Join("\n", game.Exceptions));
    }

    private static IEnumerator Call(System.Action action)
    {
        action();
        yield break;
    }
}
