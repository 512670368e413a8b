/*
 * Runs the gacha, shop, special shop, VIP, exchange, present and mission coroutines against the
 * test server, then checks the server's counts and the client's data processes. GameServer.State
 * is reset in the constructor and read through S, and PlayerState.I turns its JSON values into
 * numbers. Where a coroutine ends at a UI prefab that is not loaded here, the test records the
 * exception and checks the data written before it. Private screen fields and methods are reached
 * by reflection on inactive objects, which act as the real screens while Awake does not run.
 */
extern alias server;

using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using GameServer = server::GameServerStandIn.GameServer;
using PlayerState = server::GameServerStandIn.PlayerState;

/// <summary>
/// Gacha, shops, VIP, exchange, presents and missions: their coroutines and data processes against
/// the server stand-in, and the rules they rest on.
/// </summary>
[Collection("game")]
public class ShopTests
{
    /// <summary>
    /// The shared fixture runs coroutines to their end and keeps the log and the exceptions.
    /// </summary>
    private readonly GameFixture game;

    public ShopTests(GameFixture fixture)
    {
        game = fixture;
        // MyPageData is set after the reset, so any client code reading the player's level finds
        // level 5.
        game.ResetServer();
        // The logged-in player as the client holds it (home/index fills it in the game).
        MonoSingleton<AccountManager>.Instance.MyPageData = new PlayerData { level = 5 };
    }

    private static PlayerState S
    {
        // The state is read on each access instead of being cached, so it always reflects what the
        // last ResetServer left.
        get { return GameServer.State; }
    }

    private static JsonObject PointBox()
    {
        // This is the first entry of gacha 3's mission list, read again on each call, so progress
        // and status show the server's latest values.
        return (JsonObject)S.Get("gachas", 3)["missionList"][0];
    }

    // ---------------------------------------------------------------- gacha

    [Fact]
    public void GachaListAndProvisionFillTheDataProcess()
    {
        game.Run(MonoSingleton<APIRequest>.Instance.coGachaGetGachaObjects(0, string.Empty));
        // The provision for gacha 1 is stored in GachaDataProcess under that id and read back by
        // getData(1).
        game.Run(MonoSingleton<APIRequest>.Instance.coGachaGetProvision(1));

        GachaResult provision = MonoSingleton<GachaDataProcess>.Instance.getData(1);
        Assert.Equal(new[] { 1004, 1005 }, provision.unit.ConvertAll(u => u.unit_id));
        Assert.Equal(44, provision.item[0].item_id);
        // Each entry's share of master_gacha_contents' drop_ratio weights (5, 3 and 40).
        Assert.Equal(500f / 48, provision.unit[0].provision, 3);
        Assert.Equal(300f / 48, provision.unit[1].provision, 3);
        Assert.Equal(4000f / 48, provision.item[0].provision, 3);
        // An equipment rate names the piece's effect (master_equipment), as the rates popup reads it.
        game.Run(MonoSingleton<APIRequest>.Instance.coGachaGetProvision(2));
        GachaEquipment staff = MonoSingleton<GachaDataProcess>.Instance.getData(2).equipment[0];
        // The label is the system string for "word_" plus the effect type, then "+", then the
        // value, which gives "Intelligence+10".
        Assert.Equal("Intelligence+10", SB.Str(SystemString.Get("word_" + staff.effect_type), "+", staff.effect_value));
        // The cash gacha's free draw is open: the gacha button's badge.
        Assert.True(MonoSingleton<GachaDataProcess>.Instance.IsBadgeCheck());
    }

    [Fact]
    public void SingleDrawIsFreeAndConsecutiveDrawSpendsTheDiscountedStones()
    {
        // The first single draw uses the free draw: the count of item 226 stays at 3000 and
        // free_num falls to 0.
        game.Run(MonoSingleton<APIRequest>.Instance.coGachaExecute(1, 1));
        Assert.Equal(3000, S.Count(226));
        Assert.Equal(0, PlayerState.I(S.Get("gachas", 1)["free_num"]));

        // These counts are taken before the ten-draw so that its gains can be measured against
        // them.
        long fragments = S.Count(44), bonus = S.Count(40);
        int units = S.List("units").Count;
        game.Run(MonoSingleton<APIRequest>.Instance.coGachaExecute(1, 10));

        // 10 x 300 with 10% off, and the ten-draw's bonus Fragment of All.
        Assert.Equal(300, S.Count(226));
        Assert.Equal(bonus + 1, S.Count(40));
        // The drawn contents are not fixed by the test, so either more fragments or an extra unit
        // counts as proof of a draw.
        Assert.True(S.Count(44) > fragments || S.List("units").Count > units);
    }

    [Fact]
    public void AuctionDrawsFillItsPointBoxAndRanking()
    {
        game.Run(MonoSingleton<APIRequest>.Instance.coGachaExecute(3, 10));
        // The draws count for the point box, and are the points of the ranking (the seed's rivals have 40 and 15).
        Assert.Equal(10, PlayerState.I(PointBox()["progress"]));
        // After ten draws the box's progress is 10 and its status has moved to 1.
        Assert.Equal(1, PlayerState.I(PointBox()["status"]));
        // coRankGetList writes its result into the screen registered under ScreenState.Ranking, so
        // a bare component is put into ScreenManager's private loadedScreens.
        RankingScreen screen = new GameObject("ranking").AddComponent<RankingScreen>();
        var loaded = (System.Collections.IDictionary)typeof(ScreenManager).GetField("loadedScreens", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(MonoSingletonDontDestroyed<ScreenManager>.Instance);
        loaded[ScreenState.Ranking] = screen;
        game.Run(MonoSingleton<APIRequest>.Instance.coRankGetList(4, 3));
        // The screen is unregistered right after the call, so later tests do not write into this
        // component.
        loaded.Remove(ScreenState.Ranking);
        var ranks = (Dictionary<RankingScreen.TopMenuType, List<RankData>>)typeof(RankingScreen).GetField("m_dicRankData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        // The ranking is ordered by total_power from high to low, 40, 15 and 10, so the player's
        // 10 draws come third.
        Assert.Equal(new List<int> { 40, 15, 10 }, ranks[RankingScreen.TopMenuType.Top].ConvertAll(r => r.total_power));
        Assert.Equal(3, ranks[RankingScreen.TopMenuType.Top].Find(r => r.player_id == 1).rank);

        long fragments = S.Count(40);
        game.Run(MonoSingleton<APIRequest>.Instance.coGachaReceiveReward(3, 5));
        Assert.Equal(fragments + 5, S.Count(40));
        // Claiming the reward adds 5 to item 40's count and moves the box's status from 1 to 2.
        Assert.Equal(2, PlayerState.I(PointBox()["status"]));
    }

    [Fact]
    public void FreeDrawNeedsACountAndAPassedCoolTime()
    {
        GachaDataProcess gacha = MonoSingleton<GachaDataProcess>.Instance;
        // A fixed server time makes the two strings below exactly one hour before and one hour
        // after it, in the format the cool time uses.
        MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(new System.DateTimeOffset(2024, 6, 1, 0, 0, 0, System.TimeSpan.Zero).ToUnixTimeSeconds());
        string past = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss");
        string future = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss");

        // free_num 0 is never free. With a count, an empty or past cool time allows the free draw
        // and a future one does not.
        Assert.False(gacha.IsFreeCheck(new GachaData { free_num = 0, free_cool_time = string.Empty }));
        Assert.True(gacha.IsFreeCheck(new GachaData { free_num = 1, free_cool_time = string.Empty }));
        Assert.True(gacha.IsFreeCheck(new GachaData { free_num = 1, free_cool_time = past }));
        Assert.False(gacha.IsFreeCheck(new GachaData { free_num = 1, free_cool_time = future }));
    }

    // ---------------------------------------------------------------- normal shop

    [Fact]
    public void ShopListAndLineUp()
    {
        game.Run(MonoSingleton<APIRequest>.Instance.coShopGetShopListObjects());
        game.Run(MonoSingleton<APIRequest>.Instance.coShopGetShopObjects("normal"));

        ShopDataProcess shop = MonoSingleton<ShopDataProcess>.Instance;
        // The sorted list puts the normal shop before the colosseo shop.
        Assert.Equal(new List<string> { "normal", "colosseo" }, shop.GetSortedShopList().ConvertAll(s => s.type));
        Assert.Equal(new List<int> { 1, 2, 3, 4 }, shop.CurrentShopItemList);
        Assert.Equal(new List<int> { 1, 1, 1, 1 }, shop.CurrentShopBuyItemList);
        Assert.Equal(50, shop.RefreshShopCost);
    }

    [Fact]
    public void BoughtItemIsSoldOutInTheLineUp()
    {
        game.Run(MonoSingleton<APIRequest>.Instance.coShopGetShopObjects("normal"));

        // The buy reads the home, item and shop data again, then stops at the header (a prefab).
        System.Exception stop = Record.Exception(() => game.Run(MonoSingleton<APIRequest>.Instance.coShopBuyShopItem("normal", 1)));

        Assert.StartsWith("System.NullReferenceException", stop.Message);
        // Only the second slot, item 1 of the purchase, turns to 0.
        Assert.Equal(new List<int> { 1, 0, 1, 1 }, MonoSingleton<ShopDataProcess>.Instance.CurrentShopBuyItemList);
    }

    [Fact]
    public void RefreshGivesAFreshLineUpForStones()
    {
        ((JsonArray)S.Rule("shop_bought")["normal"]).Add(2);

        // Item 2 was marked bought in the server's shop_bought rule first. The refresh gives all
        // four slots back as buyable and takes 50, the RefreshShopCost, so 3000 − 50 = 2950.
        game.Run(MonoSingleton<APIRequest>.Instance.coShopUpdateList("normal"));

        Assert.Equal(2950, S.Count(226));
        Assert.Equal(new List<int> { 1, 1, 1, 1 }, MonoSingleton<ShopDataProcess>.Instance.CurrentShopBuyItemList);
    }

    // ---------------------------------------------------------------- special shop, age check, purchase

    [Fact]
    public void SpecialShopListsItsShopsAndPacks()
    {
        // The server time decides which special shops are open, so it is fixed before the list is
        // read.
        MonoSingleton<GlobalGameDataProcess>.Instance.SetServerTime(new System.DateTimeOffset(2024, 6, 1, 0, 0, 0, System.TimeSpan.Zero).ToUnixTimeSeconds());
        game.Run(MonoSingleton<APIRequest>.Instance.coSpecialShopGetShopListObjects());
        game.Run(MonoSingleton<APIRequest>.Instance.coSpecialShopGetShopObjects(2));

        ShopDataProcess shop = MonoSingleton<ShopDataProcess>.Instance;
        Assert.Equal(new List<int> { 1, 2, 3 }, shop.getOpenDateList().ConvertAll(r => r.id));
        // Shop 2 holds exactly one pack, id 3, with one purchase left.
        SpecialShop_GetShopObjects.ShopData pack = Assert.Single(shop.GetSortedSpecialShopItemList());
        Assert.Equal(3, pack.id);
        Assert.Equal(1, pack.buyable_number);
    }

    [Fact]
    public void VipPackIsBoughtWithStones()
    {
        // The player is set to VIP 1 before pack 3 is bought. The pack costs 100 of item 226 (3000
        // → 2900) and gives 10 of item 21 and 10000 gold (50000 → 60000).
        S.Player["vip"] = 1;
        long potions = S.Count(21);
        game.Run(MonoSingleton<APIRequest>.Instance.coSpecialShopBuyShopItem(3));
        Assert.Equal(2900, S.Count(226));
        Assert.Equal(potions + 10, S.Count(21));
        Assert.Equal(60000, S.Count(2));
    }

    [Fact]
    public void StonePackWaitsForTheAgeCheckThenStaysUnpaidInTheStore()
    {
        AccountManager account = MonoSingleton<AccountManager>.Instance;
        master_special_shop_item_packRow stones = Singleton<TableManager>.Instance.special_shop_item_packList.GetRow(1);
        MonoSingletonDontDestroyed<IAPManager>.Instance.Initialize();
        // With the first-stone check cleared, a stone pack has to pass the age check before any
        // store purchase.
        account.setBuyFirstStone(false);

        // Age check first (its popup's prefab is missing here): no store purchase is started.
        Assert.True(GameFixture.IsMissingPrefab(Record.Exception(() => BuyOnSpecialShop(VipShopMenu.platform_coin, stones)).InnerException));
        Assert.DoesNotContain("stone_100", PlatformStore.PendingProductIds);

        // Saving the birthday sets the first-stone check and stores the value in the server's
        // player_manage.
        game.Run(MonoSingleton<APIRequest>.Instance.coPlayerUpdateBirthday("2000-05-01 00:00:00"));
        Assert.True(account.bIsBuyFirstStoneCheck);
        Assert.Equal("2000-05-01 00:00:00", S.Root["player_manage"]["birthday"].ToString());

        // Then the store purchase starts; nothing pays it, so no stones are given.
        BuyOnSpecialShop(VipShopMenu.platform_coin, stones);
        // The purchase now waits in the store. No payment completes, so the count of item 226
        // stays at 3000, and Fail ends the pending purchase.
        Assert.Contains("stone_100", PlatformStore.PendingProductIds);
        Assert.Equal(3000, S.Count(226));
        PlatformStore.Fail("stone_100", "test over");

        // The special offers' pack is a store product too.
        BuyOnSpecialShop(VipShopMenu.special, Singleton<TableManager>.Instance.special_shop_item_packList.GetRow(4));
        // Pack 4 on the special menu also starts a store purchase, which is then ended the same
        // way.
        Assert.Contains("exp_pack_daily", PlatformStore.PendingProductIds);
        PlatformStore.Fail("exp_pack_daily", "test over");
    }

    /// <summary>UICont_SpecialShop's buy button of one menu (the tab of the shop screen; no prefab
    /// is loaded, so Awake does not run).</summary>
    private static void BuyOnSpecialShop(VipShopMenu menu, master_special_shop_item_packRow pack)
    {
        GameObject go = new GameObject("special shop");
        // The object is inactive when the component is added, so Awake does not run, and
        // m_eMenuType is set by hand.
        go.SetActive(false);
        UICont_SpecialShop cont = go.AddComponent<UICont_SpecialShop>();
        cont.m_eMenuType = menu;
        // The private button handler is called directly, with the pack the button would pass.
        typeof(UICont_SpecialShop).GetMethod("cbItemBuy", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cont, new object[] { pack });
    }

    // ---------------------------------------------------------------- VIP, exchange

    [Fact]
    public void VipTopAndApRecovery()
    {
        game.Run(MonoSingleton<APIRequest>.Instance.coVipTop());
        Assert.Equal(1, MonoSingleton<VipDataProcess>.Instance.m_cNextVipData.id);
        // The next VIP level, 1, needs 100 in total_pf_coin_1.
        Assert.Equal(100, MonoSingleton<VipDataProcess>.Instance.m_cNextVipData.total_pf_coin_1);

        // 50 AP and the AP maximum of level 5 (master_player_exp).
        game.Run(MonoSingleton<APIRequest>.Instance.coPlayerAddActionPoint(100));
        Assert.Equal(120, PlayerState.I(S.Player["action_point_now"]));
        // The AP recovery takes 50 of item 226, so 3000 − 50 = 2950.
        Assert.Equal(2950, S.Count(226));

        // Paid stones count for the VIP level (100 reach VIP 1), free ones don't.
        game.Run(MonoSingleton<APIRequest>.Instance.coDebugItemGrant("token", "platform_coin", 226, 500));
        // 500 of item 226 go through "platform_coin" and 100 of item 227 through "paid_pf_coin".
        // Only the 100 appears in total_pf_coin_1, which reaches VIP 1 and makes level 2 the next
        // one.
        game.Run(MonoSingleton<APIRequest>.Instance.coDebugItemGrant("token", "paid_pf_coin", 227, 100));
        game.Run(MonoSingleton<APIRequest>.Instance.coVipTop());
        Assert.Equal(1, MonoSingleton<VipDataProcess>.Instance.m_cPlayerData.vip);
        Assert.Equal(100, MonoSingleton<VipDataProcess>.Instance.m_cPlayerData.total_pf_coin_1);
        Assert.Equal(2, MonoSingleton<VipDataProcess>.Instance.m_cNextVipData.id);
    }

    [Fact]
    public void GoldExchangeGivesWhatThePurchaseInfoOffers()
    {
        Player_GetPurchaseInfo.Data info = null;
        // The purchase info for "gold" offers 10000 per purchase, with none bought so far.
        game.Run(MonoSingleton<APIRequest>.Instance.RequestAsync<Player_GetPurchaseInfo>("player/getPurchaseInfo", new object[] { "type", "gold" }, x => info = x.data));
        Assert.Equal(10000, info.add_num);
        Assert.Equal(0, info.added_count);

        game.Run(MonoSingleton<APIRequest>.Instance.coPlayerAddGameCoin(info.add_num));
        // The exchange adds 10000 gold (50000 → 60000) and takes 50 of item 226 (3000 → 2950).
        Assert.Equal(60000, S.Count(2));
        Assert.Equal(2950, S.Count(226));
    }

    // ---------------------------------------------------------------- presents

    [Fact]
    public void ReceivingAllPresentsEmptiesTheListAndFillsTheItems()
    {
        game.Run(MonoSingleton<APIRequest>.Instance.coPresentGetPresentList((int)PresentType.NoLimit));
        List<PlayerPresent> list = MonoSingleton<PresentDataProcess>.Instance.getData(PresentType.NoLimit);
        Assert.Equal(2, list.Count);
        // The sword has a limit: it is on the time-limited tab.
        game.Run(MonoSingleton<APIRequest>.Instance.coPresentGetPresentList((int)PresentType.Limit));
        // Exactly one present, equipment 3, is on the limited tab.
        Assert.Equal(3, Assert.Single(MonoSingleton<PresentDataProcess>.Instance.getData(PresentType.Limit)).equipment_id);
        long potions = S.Count(20);

        // All ids on the no-limit tab are sent in one call as a comma-separated list.
        game.Run(MonoSingleton<APIRequest>.Instance.coPresentReceive(string.Join(",", list.ConvertAll(p => p.id))));
        game.Run(MonoSingleton<APIRequest>.Instance.coPresentGetPresentList((int)PresentType.NoLimit));
        game.Run(MonoSingleton<APIRequest>.Instance.coPlayerGetItemList("use_item"));

        Assert.Empty(MonoSingleton<PresentDataProcess>.Instance.getData(PresentType.NoLimit));
        // Receiving raises item 226 from 3000 to 3300 and item 20 by 5. The item list is fetched
        // again so that the client's count of item 20 shows it.
        Assert.Equal(3300, S.Count(226));
        Assert.Equal(potions + 5, MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(20).Count);
        // Received now, in the zone the client reads the server's times in.
        game.Run(MonoSingleton<APIRequest>.Instance.coPresentGetPresentList((int)PresentType.Receive));
        System.DateTime received = System.DateTime.Parse(MonoSingleton<PresentDataProcess>.Instance.getData(PresentType.Receive)[0].received_time);
        // The received time is parsed as a plain date and must lie within one minute either side
        // of the client's ServerTime.
        Assert.InRange((received - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime).TotalMinutes, -1, 1);
    }

    private static PlayerPresent Present(int id, int itemId, int equipmentId, string created, string limit)
    {
        // Every present has a count of 1, and its creation date is wrapped in PresentCreateDate as
        // the client reads it.
        return new PlayerPresent { id = id, item_id = itemId, equipment_id = equipmentId, count = 1, limit_time = limit, created = new PresentCreateDate { date = created } };
    }

    /// <summary>PresentScreen's own list of the no-limit tab, filled by setRefreshItem and ordered
    /// by setSort (no prefab is loaded, so Awake does not run).</summary>
    private static List<PlayerPresent> PresentTab(List<PresentScreen.SearchType> search, PresentScreen.SortType? sort)
    {
        // The four presents differ in both creation and limit order, so each sort gives a
        // different order of ids.
        MonoSingleton<PresentDataProcess>.Instance.setData(PresentType.NoLimit, new List<PlayerPresent>
        {
            Present(1, 226, 0, "2024-01-01 00:00:00", "2030-01-03 00:00:00"),
            Present(2, 20, 0, "2024-01-03 00:00:00", "2030-01-01 00:00:00"),
            Present(3, 0, 3, "2024-01-02 00:00:00", "2030-01-02 00:00:00"),
            Present(4, 2, 0, "2024-01-04 00:00:00", "2030-01-04 00:00:00"),
        });
        GameObject go = new GameObject("present screen");
        go.SetActive(false);
        PresentScreen screen = go.AddComponent<PresentScreen>();
        BindingFlags any = BindingFlags.Instance | BindingFlags.NonPublic;
        // No prefab fills the sort label and icon fields, so they are set by reflection before the
        // sort runs.
        typeof(PresentScreen).GetField("m_labelSort", any).SetValue(screen, go.AddComponent<UILabel>());
        typeof(PresentScreen).GetField("m_trnSortIcon", any).SetValue(screen, go.transform);
        ((List<PresentScreen.SearchType>)typeof(PresentScreen).GetField("m_listSearch", any).GetValue(screen)).AddRange(search);
        typeof(PresentScreen).GetMethod("setRelease", any).Invoke(screen, null);
        // setRelease clears the screen, then setRefreshItem fills m_dicData from
        // PresentDataProcess through the search list.
        screen.setRefreshItem();
        if (sort != null)
            typeof(PresentScreen).GetMethod("setSort", any).Invoke(screen, new object[] { sort.Value });
        // The private m_dicData is read back to get the filtered, sorted no-limit list.
        return ((Dictionary<PresentType, List<PlayerPresent>>)typeof(PresentScreen).GetField("m_dicData", any).GetValue(screen))[PresentType.NoLimit];
    }

    [Fact]
    public void PresentTabSearchesAndSorts()
    {
        // Items by their effect type: stones are cash, not coin; gold is gold.
        Assert.Equal(new List<int> { 1 }, PresentTab(new List<PresentScreen.SearchType> { PresentScreen.SearchType.Cash, PresentScreen.SearchType.Coin }, null).ConvertAll(p => p.id));
        Assert.Equal(new List<int> { 2, 4 }, PresentTab(new List<PresentScreen.SearchType> { PresentScreen.SearchType.Exp, PresentScreen.SearchType.Gold }, null).ConvertAll(p => p.id));
        // Equipment only by its own kind.
        Assert.Equal(new List<int> { 3 }, PresentTab(new List<PresentScreen.SearchType> { PresentScreen.SearchType.Equip }, null).ConvertAll(p => p.id));
        Assert.Empty(PresentTab(new List<PresentScreen.SearchType> { PresentScreen.SearchType.Box }, null));

        // Sent or limit date, each way.
        List<PresentScreen.SearchType> all = new List<PresentScreen.SearchType>();
        // Every search type below End is added, so no present is filtered out and only the sort
        // decides the order.
        for (int i = 0; i < (int)PresentScreen.SearchType.End; ++i)
            all.Add((PresentScreen.SearchType)i);

        // By creation, presents 4, 2, 3, 1 were made on the 4th, 3rd, 2nd and 1st of the same
        // month, which gives this descending order; the limit sorts follow the limit days 4, 1, 3,
        // 2 in the same way.
        Assert.Equal(new List<int> { 4, 2, 3, 1 }, PresentTab(all, PresentScreen.SortType.Send_Date_Down).ConvertAll(p => p.id));
        Assert.Equal(new List<int> { 1, 3, 2, 4 }, PresentTab(all, PresentScreen.SortType.Send_Date_Up).ConvertAll(p => p.id));
        Assert.Equal(new List<int> { 4, 1, 3, 2 }, PresentTab(all, PresentScreen.SortType.Recv_Limit_Date_Down).ConvertAll(p => p.id));
        Assert.Equal(new List<int> { 2, 3, 1, 4 }, PresentTab(all, PresentScreen.SortType.Recv_Limit_Date_Up).ConvertAll(p => p.id));
        // The rare grade sorts keep the order of the list.
        Assert.Equal(new List<int> { 1, 2, 3, 4 }, PresentTab(all, PresentScreen.SortType.Rare_Grade_Down).ConvertAll(p => p.id));
    }

    // ---------------------------------------------------------------- missions

    [Fact]
    public void MissionRewardMarksItReceived()
    {
        game.Run(MonoSingleton<APIRequest>.Instance.coMissionGetPlayerMissionList());
        // Mission 1 starts with status 1 and reads 2 once its reward is taken.
        Assert.Equal(1, MonoSingleton<MissionDataProcess>.Instance.MissionDataList.Find(m => m.mission_id == 1).status);

        // Mission 1 gives 1000 gold and 50 player exp (master_mission_reward): 800 exp is level 6.
        // Mission 3 gives Cele, who is owned: her 10 fragments instead.
        game.Run(MonoSingleton<APIRequest>.Instance.coMissionGetIncentive("1,3"));

        Assert.Equal(2, MonoSingleton<MissionDataProcess>.Instance.MissionDataList.Find(m => m.mission_id == 1).status);
        // Gold is 50000 + 1000. The unit count stays at 4, because the owned unit comes as 10 of
        // item 43.
        Assert.Equal(51000, S.Count(2));
        Assert.Equal(6, PlayerState.I(S.Player["level"]));
        Assert.Equal(10, S.Count(43));
        Assert.Equal(4, S.List("units").Count);
    }
}
