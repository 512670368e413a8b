extern alias server;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using pc2unity_20;
using UnityEngine;
using Xunit;
using GameServer = server::GameServerStandIn.GameServer;

/// <summary>
/// Facilities and their productions, fealty and unit proposals, the magic stone fund (alchemy),
/// the sound manager and the point-cache mesh player, through the client's code against the
/// server stand-in, and the rules they rest on.
/// </summary>
[Collection("game")]
public class FacilityTests
{
    private readonly GameFixture game;

    public FacilityTests(GameFixture fixture)
    {
        game = fixture;
        game.ResetServer();
        MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase = TutorialDataProcess.Phase.complete;
        game.Run(Api.coHomeIndex());
    }

    private static APIRequest Api
    {
        get { return MonoSingleton<APIRequest>.Instance; }
    }

    private static AlchemyDataProcess Alchemy
    {
        get { return MonoSingleton<AlchemyDataProcess>.Instance; }
    }

    private static PlayerData Me
    {
        get { return MonoSingleton<AccountManager>.Instance.MyPageData; }
    }

    private static JsonObject ServerPlayer
    {
        get { return GameServer.State.Player; }
    }

    private static int Int(JsonNode n)
    {
        return int.Parse(n.ToString());
    }

    /// <summary>
    /// Runs a call that ends at a popup: popups have no prefab here, so the run stops in
    /// UIPopupManager (or ends, if none is shown).
    /// </summary>
    private void RunToPopup(IEnumerator co)
    {
        RunUntilThrown(co, "UIPopupManager.Show");
    }

    private void RunUntilThrown(IEnumerator co, string where)
    {
        game.Exceptions.Clear();
        game.Log.Clear();
        bool done = false;
        Api.StartCoroutine(Then(co, () => done = true));
        Assert.True(Engine.RunUntil(() => done || game.Exceptions.Count > 0, 2000), "the call did not end");
        if (game.Exceptions.Count > 0)
            Assert.Contains(where, game.Exceptions[0].StackTrace);
    }

    private static IEnumerator Then(IEnumerator co, Action end)
    {
        yield return co;
        end();
    }

    /// <summary>The screen's component in place of the loaded screen (its prefab doesn't exist).</summary>
    private static IDisposable Loaded<T>(ScreenState state) where T : ScreenBase
    {
        T screen = new GameObject(state.ToString()).AddComponent<T>();
        IDictionary loaded = (IDictionary)typeof(ScreenManager).GetField("loadedScreens", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(MonoSingletonDontDestroyed<ScreenManager>.Instance);
        loaded[state] = screen;
        return new Unload(() => { loaded.Remove(state); UnityEngine.Object.Destroy(screen.gameObject); });
    }

    private sealed class Unload : IDisposable
    {
        private readonly Action m_Action;
        public Unload(Action action) { m_Action = action; }
        public void Dispose() { m_Action(); }
    }

    private static void SetServerTime(DateTime time)
    {
        MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(GlobalUtils.DateTimeToUnixTime(time));
    }

    // ---------------------------------------------------------------- facilities, fealty, proposals

    [Fact]
    public void HomeOpensWithHintBannerAndCharactersAndCollectsTheStock()
    {
        // No units yet, so that no character (a prefab) is placed while the map loads.
        MonoSingleton<CharacterDataProcess>.Instance.CharList.Clear();
        ResourceManager resources = MonoSingletonDontDestroyed<ResourceManager>.Instance;
        if (!resources.IsCatalogLoaded)
        {
            GlobalUtils.CallRuntimeInitializeOnLoadMethods();
            Engine.RunUntil(() => resources.IsCatalogLoaded, 2000);
        }
        long gold = Me.game_coin_1, elixir = Me.elixir, stones = Me.pf_coin_1;
        string collected = null;

        using (Loaded<MyPageScreen>(ScreenState.MyPage))
        {
            MyPageScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();
            screen.gameObject.AddComponent<UIPanel>().depth = 3;
            screen.labelNavi = new GameObject("navi").AddComponent<UILabel>();
            GameObject carousel = new GameObject("banner");
            carousel.SetActive(false);
            screen.banner = carousel.AddComponent<UIBannerMyPage>();
            carousel.AddComponent<UIPanel>();
            screen.banner.scrollView = carousel.AddComponent<UIScrollView>();
            screen.banner.wrapContent = carousel.AddComponent<UIWrapContent>();

            // Opened as after login, it stops where the banner's cells and the inspection cursor are prefabs.
            game.Run(screen.OnLoading());
            Assert.True(game.StoppedAtMissingPrefab);
            Assert.Equal("Your facilities have made something: tap one to collect it.", screen.labelNavi.text);
            Assert.Equal(1, screen.banner.listData[0].id);
            Assert.Equal(4, screen.banner.scrollView.panel.depth);
            // The facilities' models (bundle assets) fail to load in the next frames; each stands
            // in with the Facility component that a model carries.
            Engine.RunUntil(() => false, 10);
            FacilityProcess map = screen.GetComponent<FacilityProcess>();
            foreach (int id in new[] { 1, 4, 5 })
                map.GetFacilityByMasterFacilityId(id).FaclityProcess = new GameObject("model").AddComponent<Facility>();

            // As the inspection sweep sends them: the master facility ids of the market (gold), the
            // alchemy lab (elixir) and the mine (stones); their stock leaves the map.
            game.Run(Api.coFacilityGetFacilityProductions("1,4,5", x => collected = x));
            Assert.Equal(0, map.GetFacilityByMasterFacilityId(1).serverData.Data.production_volume);
        }

        Assert.Equal("1,4,5", collected);
        Assert.Equal(gold + 100, Me.game_coin_1);
        Assert.Equal(elixir + 400, Me.elixir);
        Assert.Equal(stones + 500, Me.pf_coin_1);
        Assert.Equal(Me.game_coin_1, Int(ServerPlayer["game_coin_1"]));
        Assert.Equal(Me.pf_coin_1, Int(ServerPlayer["pf_coin_1"]));

        // The player's units walk on the map, as many as the home allows.
        game.Run(Api.coUnitGetPlayerUnitObjects());
        Assert.Equal(4, MonoSingleton<CharacterDataProcess>.Instance.ArrangeForWorldInfo().Count);
    }

    [Fact]
    public void HomeBannerAndFacilityRunWithNothingToShow()
    {
        GlobalGameDataProcess global = MonoSingleton<GlobalGameDataProcess>.Instance;
        long time = global.realServerTimeStamp;
        GameObject carousel = new GameObject("banner");
        Facility market = new GameObject("market").AddComponent<Facility>();
        try
        {
            // Past the only banner's period (to 2030), the carousel is left empty.
            SetServerTime(new DateTime(2031, 1, 1));
            carousel.SetActive(false);
            UIBannerMyPage banner = carousel.AddComponent<UIBannerMyPage>();
            carousel.AddComponent<UIPanel>();
            banner.scrollView = carousel.AddComponent<UIScrollView>();
            banner.wrapContent = carousel.AddComponent<UIWrapContent>();
            banner.uiGrid = carousel.AddComponent<UIGrid>();
            banner.listToggle = new List<UIStateToggle>();
            game.Run(banner.Initialization());
            Assert.Empty(banner.listBanner);

            // A facility model loaded after the home screen has gone (no floating icon) still
            // counts its stock: the market's, since 2024, fills its storage.
            FacilityData data = new FacilityData();
            data.Set(new PlayerFacility { id = 1, facility_id = 1, facility_level = 1, hex_id = 11, production_volume = 5, last_visit_time = "2024-01-01 00:00:00" });
            data.go = market.gameObject;
            int stock = 0;
            market.SetProductionCallback(v => stock = v);
            game.Run(market.Initialize(data));
            Assert.Equal(1000, stock);
        }
        finally
        {
            global.SetServerTime(time);
            UnityEngine.Object.Destroy(carousel);
            UnityEngine.Object.Destroy(market.gameObject);
            Engine.Step(0f);
        }
    }

    [Fact]
    public void InspectionGathersEachTargetOnce()
    {
        InspectionControll inspection = new GameObject("inspection").AddComponent<InspectionControll>();
        try
        {
            inspection.IsEnabled = true;
            inspection.OnTargeting(new InspectionData(InspectionType.facility, 1, 1));
            inspection.OnTargeting(new InspectionData(InspectionType.facility, 1, 1));
            inspection.OnTargeting(new InspectionData(InspectionType.unit, 3, 0));

            // Facilities are matched on their key (the player facility), units on their id.
            Assert.True(inspection.isEndEvent(InspectionType.facility, 1));
            Assert.True(inspection.isEndEvent(InspectionType.unit, 3));
            Assert.False(inspection.isEndEvent(InspectionType.unit, 1));
            Assert.False(inspection.isEndEvent(InspectionType.facility, 3));

            // A unit whose id equals a facility's is a target of its own.
            inspection.OnTargeting(new InspectionData(InspectionType.unit, 1, 0));
            Assert.True(inspection.isEndEvent(InspectionType.unit, 1));

            // Disabled, it takes nothing.
            inspection.IsEnabled = false;
            inspection.OnTargeting(new InspectionData(InspectionType.unit, 4, 0));
            Assert.False(inspection.isEndEvent(InspectionType.unit, 4));
        }
        finally
        {
            UnityEngine.Object.Destroy(inspection.gameObject);
            Engine.Step(0f);
        }
    }

    [Fact]
    public void FealtyUpLeadsToAProposalThatRaisesAFacility()
    {
        game.Run(Api.coUnitGetPlayerUnitObjects());
        GameServer.State.Find("units", "id", 1)["fealty"] = 28;
        GameServer.State.Find("units", "id", 1)["proposed_threshold"] = 10;

        // The sweep's batch of units, shown on the home screen.
        using (Loaded<MyPageScreen>(ScreenState.MyPage))
            game.Run(Api.coUnitFealtyUp("1,3"));
        Assert.Equal(29, MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(1).Data.fealty);
        Assert.Equal(1, MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(3).Data.fealty);
        game.Run(Api.coHomeIndex());
        Assert.Empty(MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits);

        // At 30 Aria proposes to help at the market (unit proposal 2).
        using (Loaded<MyPageScreen>(ScreenState.MyPage))
            game.Run(Api.coUnitFealtyUp("1"));
        game.Run(Api.coHomeIndex());
        Proposal proposal = Assert.Single(MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits);
        Assert.Equal(1, proposal.player_unit_id);
        Assert.Equal(2, proposal.master_unit_proposal_id);

        // Accepted, the proposal reaches the character on the map; its scene (speech, camera,
        // navigation) needs the character's loaded model, which isn't here.
        GameObject go = new GameObject("actor");
        go.SetActive(false);
        WorldActor actor = go.AddComponent<WorldActor>();
        try
        {
            RunUntilThrown(Api.coUnitAcceptProposal(1, 20, actor), "WorldActor.OnEnter_CommandReady");
            Assert.Single(game.Exceptions);
            Unit_AcceptProposalData data = actor.GetUnitProposalData();
            Assert.Equal("facility", data.type);
            Assert.Equal("Let me help at the market.", Singleton<TableManager>.Instance.unit_proposalList.GetRow(data.id).character_speak);
            Assert.Equal(1, data.proposal.facility_id);
            Assert.Equal(2, data.proposal.facility_level);
            Assert.Equal(2, Int(GameServer.State.Find("facilities", "facility_id", 1)["facility_level"]));
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
        }

        // The rest of the reply's work: the stored facility takes the proposal's level and volume,
        // a facility the player hasn't got changes nothing.
        MyPageDataProcess myPage = MonoSingleton<MyPageDataProcess>.Instance;
        Assert.False(myPage.UpdateFacilityByUnitProposal(new ProposalData { facility_id = 9, facility_level = 1 }));
        Assert.True(myPage.UpdateFacilityByUnitProposal(new ProposalData { facility_id = 1, facility_level = 3, production_volume = 7 }));
        FacilityServerData market = myPage.Facilities.Find(x => x.Data.facility_id == 1);
        Assert.Equal(3, market.Data.facility_level);
        Assert.Equal(7, market.Data.production_volume);
    }

    [Fact]
    public void HomeSendsTheUnitsDueAndTheBadgesOfTheState()
    {
        // Raised last on 2024-01-01, every unit is due for the fealty icon; one raised today is not.
        Assert.Equal(4, MonoSingleton<MyPageDataProcess>.Instance.InspectionUnits.Count);
        using (Loaded<MyPageScreen>(ScreenState.MyPage))
            game.Run(Api.coUnitFealtyUp("1"));
        game.Run(Api.coHomeIndex());
        Assert.Equal(new[] { 2, 3, 4 }, MonoSingleton<MyPageDataProcess>.Instance.InspectionUnits.ConvertAll(u => u.id).ToArray());

        // Alchemy makes and stones, the mine's stock, arena matches, the limited quest's attempts, the
        // auction's free draw; no dark matter round open. Spent or collected, each goes out.
        Home_Badge.Data badges = null;
        game.Run(Api.coHomeBadge(x => badges = x));
        Assert.Equal(new[] { true, true, true, true, true, false }, new[] { badges.alchemyBadge, badges.magicStoneFundMinigBadge,
            badges.colosseoBadge, badges.eventQuestBadge, badges.auctionGachaBadge, badges.darkMatterBadge });
        RunToPopup(Api.coMagicStoneFundOpenDarkMatterBonus(1));
        game.Run(Api.coHomeBadge(x => badges = x));
        Assert.True(badges.darkMatterBadge);
        game.Run(Api.coFacilityGetFacilityProductions("5"));
        ServerPlayer["pf_coin_1"] = 0;
        ServerPlayer["pvp_point"] = 0;
        GameServer.State.Find("quests", "quest_id", 601)["total_count"] = 3;
        GameServer.State.Find("gachas", "id", 3)["free_num"] = 0;
        game.Run(Api.coHomeBadge(x => badges = x));
        Assert.Equal(new bool[6], new[] { badges.alchemyBadge, badges.magicStoneFundMinigBadge,
            badges.colosseoBadge, badges.eventQuestBadge, badges.auctionGachaBadge, badges.darkMatterBadge });
    }

    // ---------------------------------------------------------------- magic stone fund

    [Fact]
    public void AlchemyMakeSpendsCoinsForStones()
    {
        game.Run(Api.coMagicStoneFundAlchemyTop());
        MSFundAlchemyTop top = Alchemy.getSuperData();
        Assert.Equal(3, top.rest_make_count);
        Assert.False(top.is_shortage);
        long stones = Me.pf_coin_1;

        RunToPopup(Api.coMagicStoneFundAlchemyMake());

        UseItem got = Alchemy.getSuperBonusData();
        Assert.Equal(226, got.item_id);
        Assert.InRange(got.item_count, top.lower_count, top.upper_lower_count);
        Assert.Equal(stones - top.require_coin_count + got.item_count, Me.pf_coin_1);
        Assert.Equal(Me.pf_coin_1, Int(ServerPlayer["pf_coin_1"]));

        game.Run(Api.coMagicStoneFundAlchemyTop());
        Assert.Equal(2, Alchemy.getSuperData().rest_make_count);
    }

    [Fact]
    public void DarkMatterFlaskTakesDarkMatterAndStonesForStones()
    {
        game.Run(Api.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.use_item)));
        game.Run(Api.coMagicStoneFunddarkMatterTop());
        Assert.Equal(10, Alchemy.getDarkMatterData().enable_get_dark_matter_count);
        Assert.False(Alchemy.getDarkMatterData().open_reward_list.pot_2);
        Assert.Equal(5, Alchemy.getDarkMatterCoin());
        long stones = Me.pf_coin_1;

        RunToPopup(Api.coMagicStoneFundOpenDarkMatterBonus(2));

        int got = Alchemy.getDarkMatterBonusData().item_count;
        Assert.InRange(got, 10, 100);
        Assert.Equal(stones - 10 + got, Me.pf_coin_1);
        Assert.Equal(4, Alchemy.getDarkMatterCoin());
        DarkMatterTop top = Alchemy.getDarkMatterData();
        Assert.True(top.open_reward_list.pot_2);
        Assert.Equal(1, top.got_dark_matter_count);
    }

    [Fact]
    public void LevelFundOpensForStones()
    {
        ServerPlayer["vip"] = 1;
        long stones = Me.pf_coin_1;
        // It ends at the "bought" message box.
        RunToPopup(Api.coMagicStoneFundOpenLevelBonus());
        Assert.Equal(stones - 1000, Me.pf_coin_1);
        game.Run(Api.coMagicStoneFundLevelBonusTop());
        Assert.Equal(1, Alchemy.getFundData().magic_stone_fund_level_bonus);
        Assert.Equal(6, Assert.Single(Alchemy.getFundData().missionList).id);
    }

    [Fact]
    public void BadgesShowWhatTheFundHasToGive()
    {
        game.Run(Api.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.use_item)));

        // Mining: the mine (valid until 2030) holds 500 stones.
        game.Run(Alchemy.coBadgeCheck_Mining());
        Assert.True(Alchemy.isBadgeOn(AlchemyMenu.Daily));
        Assert.Equal(new[] { 4, 5 }, Alchemy.getMiningData().info.ConvertAll(x => x.facility_id).ToArray());
        game.Run(Api.coFacilityGetFacilityProductions("5"));
        game.Run(Alchemy.coBadgeCheck_Mining());
        Assert.False(Alchemy.isBadgeOn(AlchemyMenu.Daily));

        // Level fund: only once bought and while a fund mission's reward waits.
        GameServer.State.Find("missions", "id", 6)["status"] = 1;
        game.Run(Alchemy.coBadgeCheck_LvFund());
        Assert.False(Alchemy.isBadgeOn(AlchemyMenu.Level));
        ServerPlayer["magic_stone_fund_level_bonus"] = 1;
        game.Run(Alchemy.coBadgeCheck_LvFund());
        Assert.True(Alchemy.isBadgeOn(AlchemyMenu.Level));

        // Dark matter: with dark matter and stones, once a flask is open.
        game.Run(Alchemy.coBadgeCheck_Darkmatter());
        Assert.False(Alchemy.isBadgeOn(AlchemyMenu.DarkMatter));
        RunToPopup(Api.coMagicStoneFundOpenDarkMatterBonus(1));
        game.Run(Alchemy.coBadgeCheck_Darkmatter());
        Assert.True(Alchemy.isBadgeOn(AlchemyMenu.DarkMatter));
        Me.pf_coin_1 = 9;
        game.Run(Alchemy.coBadgeCheck_Darkmatter(false));
        Assert.False(Alchemy.isBadgeOn(AlchemyMenu.DarkMatter));

        // Super: makes left and stones enough.
        game.Run(Alchemy.coBadgeCheck_Super());
        Assert.True(Alchemy.isBadgeOn(AlchemyMenu.Super));
        Alchemy.getSuperData().rest_make_count = 0;
        game.Run(Alchemy.coBadgeCheck_Super(false));
        Assert.False(Alchemy.isBadgeOn(AlchemyMenu.Super));
        ServerPlayer["pf_coin_1"] = 0;
        game.Run(Alchemy.coBadgeCheck_Super());
        Assert.True(Alchemy.getSuperData().is_shortage);
        Assert.False(Alchemy.isBadgeOn(AlchemyMenu.Super));
    }

    [Fact]
    public void LimitedAlchemyOpensOnlyInItsPeriod()
    {
        int id = 0;
        // The schedules run from 2020-01-01 00:00:00 to 2030-12-31 23:59:59, both ends inside.
        SetServerTime(new DateTime(2020, 1, 1, 0, 0, 0));
        Assert.True(Alchemy.IsOpenDateCheck_Super(ref id));
        Assert.Equal(1, id);
        SetServerTime(new DateTime(2030, 12, 31, 23, 59, 59));
        id = 0;
        Assert.True(Alchemy.IsOpenDateCheck_Darkmatter(ref id));
        Assert.Equal(1, id);

        // Outside it, no request goes out and the badge stays off; the id is left as it was.
        SetServerTime(new DateTime(2031, 1, 1, 0, 0, 0));
        id = 7;
        Assert.False(Alchemy.IsOpenDateCheck_Darkmatter(ref id));
        Assert.Equal(7, id);
        Alchemy.setSuperData(new MSFundAlchemyTop { rest_make_count = 3 });
        game.Run(Alchemy.coBadgeCheck_Super());
        Assert.False(game.Logged("code:"));
        Assert.False(Alchemy.isBadgeOn(AlchemyMenu.Super));
        SetServerTime(new DateTime(2019, 12, 31, 23, 59, 59));
        Assert.False(Alchemy.IsOpenDateCheck_Super(ref id));
        game.Run(Api.coMagicStoneFunddarkMatterTop());
        Assert.False(game.Logged("code:"));
    }

    // ---------------------------------------------------------------- sound

    [Fact]
    public void ScreenMusicAndEffectsPlayThroughTheirPlayers()
    {
        SoundManager sound = MonoSingletonDontDestroyed<SoundManager>.Instance;
        sound.StopBGM();

        // The home screen's music from the bgmplay table.
        MonoSingletonDontDestroyed<ScreenManager>.Instance.PlayScreenBGM(ScreenState.MyPage);
        Assert.Equal("mypage", sound.currentBGM);
        TsSound bgm = sound.Play("mypage");
        AudioSource source = bgm.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.True(source.loop);
        Assert.Equal(sound.GetVolume(SoundManager.SoundType.BGM), source.volume);
        sound.PauseBGM();
        Assert.False(source.isPlaying);
        sound.ResumeBGM();
        Assert.True(source.isPlaying);
        sound.Stop("mypage");
        Assert.False(source.isPlaying);
        Assert.Equal(string.Empty, sound.currentBGM);

        // An effect plays once on its own player, named by its key, and is parked when done; the
        // next effect takes the parked player.
        TsSound se = sound.Play("click_ok", 0.1f);
        Assert.Equal("click_ok", se.name);
        Assert.False(se.GetComponent<AudioSource>().isPlaying);
        Engine.Step(0.05f);
        Assert.False(se.GetComponent<AudioSource>().isPlaying);
        Engine.Step(0.1f);
        Assert.False(se.gameObject.activeSelf);
        TsSound next = sound.Play("loyality_up");
        Assert.Same(se.gameObject, next.gameObject);
        Assert.Equal("loyality_up", next.name);
        Assert.Null(sound.Play("no_such_sound"));
    }

    // ---------------------------------------------------------------- point cache

    [Fact]
    public void PointCacheFramesPlayForwardBackAndLoop()
    {
        string dir = Path.Combine(Path.GetTempPath(), "pc2-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string obj = Path.Combine(dir, "quad.obj");
        string pc2 = Path.Combine(dir, "quad.pc2");
        File.WriteAllText(obj, "# object Quad\nv 0 0 0\nv 1 0 0\nv 1 0 1\nv 0 0 1\nvt 0 0\nvt 1 0\nvt 1 1\nvt 0 1\ns off\nf 1/1 2/2 3/3 4/4\n");
        // Four frames: the quad rises one unit a frame.
        using (BinaryWriter w = new BinaryWriter(File.Create(pc2)))
        {
            w.Write(Encoding.ASCII.GetBytes("POINTCACHE2\0"));
            w.Write(1);
            w.Write(4);
            w.Write(0f);
            w.Write(1f);
            w.Write(4);
            for (int f = 0; f < 4; f++)
            {
                foreach (Vector3 v in new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 1), new Vector3(0, 0, 1) })
                {
                    w.Write(v.x);
                    w.Write(v.y + f);
                    w.Write(v.z);
                }
            }
        }

        GameObject go = new GameObject("pc");
        PointCachePlayer player = go.AddComponent<PointCachePlayer>();
        try
        {
            Assert.True(player.ImportRuntime(obj, pc2));
            Assert.Equal(4, player.FramesCount);
            Mesh third = player.Frames[2];
            Assert.Equal(4, third.vertexCount);
            Assert.Equal(6, third.triangles.Length);
            Assert.All(third.vertices, v => Assert.Equal(2f, v.y));
            Assert.All(third.normals, n => Assert.Equal(Vector3.up, n));
            player.UpdateStatistic();
            Assert.Equal("4 frames, 4 verts, UV,  2 tris ", player.Statistic);

            // Ten frames a second, ping-pong between 0 and 3: the ends turn it round.
            player.FramesPerSecond = 10;
            player.MaxFrame = 3;
            int[] shown = new int[6];
            for (int i = 0; i < shown.Length; i++)
            {
                Engine.Step(0.15f);
                shown[i] = (int)player.Frame;
                Assert.Same(player.Frames[shown[i]], go.GetComponent<MeshFilter>().sharedMesh);
            }
            Assert.Equal(new[] { 1, 2, 3, 2, 1, 0 }, shown);

            // Loop goes forward to the last frame and starts over; a long frame skips whole frames.
            player.PlaybackMode = PlaybackTypeEnum.Loop;
            player.Frame = 0;
            for (int i = 0; i < 4; i++)
            {
                Engine.Step(0.15f);
                shown[i] = (int)player.Frame;
            }
            Assert.Equal(new[] { 1, 2, 3, 0 }, shown.Take(4));
            Engine.Step(0.25f);
            Assert.Equal(2f, player.Frame);
            Assert.Equal(2f, go.GetComponent<MeshFilter>().sharedMesh.bounds.center.y);

            // Manually stays where it is put.
            player.PlaybackMode = PlaybackTypeEnum.Manually;
            player.Frame = 3;
            Engine.Step(0.5f);
            Assert.Equal(3f, player.Frame);

            // The quad as two triangles in one smoothing group shares the corners of their edge.
            File.WriteAllText(obj, "v 0 0 0\nv 1 0 0\nv 1 0 1\nv 0 0 1\ns 1\nf 1 2 3\nf 1 3 4\n");
            Assert.True(player.ImportRuntime(obj, pc2));
            Assert.Equal(4, player.Frames[0].vertexCount);

            // A point cache for another model is refused and the frames stay.
            File.WriteAllText(obj, "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            Assert.False(player.ImportRuntime(obj, pc2));
            Assert.Equal(4, player.FramesCount);
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
            Engine.Step(0f);
            Directory.Delete(dir, true);
        }
    }
}
