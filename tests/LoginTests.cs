extern alias server;

using UnityEngine;
using Xunit;
using GameServer = server::GameServerStandIn.GameServer;
using Phase = TutorialDataProcess.Phase;

/// <summary>
/// Title to my page: terms, server list, login, server select, batch download, the continue code,
/// the SNS link, maintenance, home and badges, and the tutorial gate, through the APIRequest
/// coroutines and the data processes against the server stand-in.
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
    public void TutorialGateFollowsTheServersTutorialStatus()
    {
        TutorialDataProcess tutorial = MonoSingleton<TutorialDataProcess>.Instance;

        // Finished tutorial: both phases complete, and a tutorial step is refused.
        LogIn(1);
        Assert.Equal(Phase.complete, tutorial.NEXT_TutorialPhase);
        game.Run(Api.coTutorialGetData());
        Assert.True(game.Logged("code:2004"));
        Assert.Equal(Phase.complete, tutorial.NEXT_TutorialPhase);

        // Mid tutorial: the phase after the saved one is next, with 30/30 AP.
        GameServer.State.Player["tutorial_status"] = (int)Phase.download_phase;
        game.Run(Api.coServerSelect(1));
        Assert.Equal(Phase.download_phase, tutorial.CUR_TutorialPhase);
        Assert.Equal(Phase.playername, tutorial.NEXT_TutorialPhase);
        Assert.Equal(30, MonoSingleton<AccountManager>.Instance.MyPageData.action_point_max);

        // After the opening battle getData only fetches: the name step is setData's.
        game.Run(Api.coTutorialGetData());
        Assert.Equal(Phase.playername, tutorial.NEXT_TutorialPhase);

        // The name step saves the name and moves both sides on.
        game.Run(Api.coTutorialSetData("Hero"));
        Assert.Equal(Phase.inspection_scenario, tutorial.NEXT_TutorialPhase);
        Assert.Equal("Hero", MonoSingleton<AccountManager>.Instance.MyPageData.name);
        game.Run(Api.coServerSelect(1));
        Assert.Equal(Phase.inspection_scenario, tutorial.NEXT_TutorialPhase);

        // The gacha menu is read without a step; getData takes the scenario step.
        GameServer.State.Player["tutorial_status"] = (int)Phase.quest_first_victory;
        game.Run(Api.coServerSelect(1));
        game.Run(Api.coTutorialGetData_GachaScenario());
        Assert.Equal(2, tutorial.GachaDataList.Count);
        Assert.Equal(Phase.gacha_scenario, tutorial.NEXT_TutorialPhase);
        game.Run(Api.coTutorialGetData());
        Assert.Equal(Phase.gacha_execute, tutorial.NEXT_TutorialPhase);

        // The last step ends the tutorial on both sides.
        GameServer.State.Player["tutorial_status"] = (int)Phase.notice;
        game.Run(Api.coServerSelect(1));
        game.Run(Api.coTutorialSetData(string.Empty));
        Assert.Equal(Phase.complete, tutorial.NEXT_TutorialPhase);
        game.Run(Api.coServerSelect(1));
        Assert.Equal(Phase.complete, tutorial.NEXT_TutorialPhase);
    }
}
