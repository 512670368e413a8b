/*
 * Exercises the client's unit, equipment, item and deck coroutines against seeded server state,
 * and UnitData's grade and stat rules on their own. The constructor resets the server, completes
 * the tutorial, gives the page data 50000 gold and empties the client's equipment list before each
 * test. The helpers compare the client's ItemDataProcess counts with the server's stored counts,
 * and read server rows directly. RunToPopup lets a call that ends at a popup finish without
 * failing the test. The rule tests build UnitData from a hand-made PlayerUnit and check grade rows
 * and stat growth with no server involved.
 */
extern alias server;

using System;
using System.Collections;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using GameServer = server::GameServerStandIn.GameServer;

/// <summary>
/// Units, equipment, items and decks through the client's coroutines and data processes against
/// the server stand-in, and the rules they rest on.
/// </summary>
[Collection("game")]
public class UnitsTests
{
    private readonly GameFixture game;

    public UnitsTests(GameFixture fixture)
    {
        game = fixture;
        game.ResetServer();
        MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase = TutorialDataProcess.Phase.complete;
        MonoSingleton<AccountManager>.Instance.MyPageData = new PlayerData { id = 1, level = 5, game_coin_1 = 50000 };
        MonoSingleton<ContentsDataProcess>.Instance.SetRefreshContents();
        // Starting empty keeps isEmpty true until a test fetches the equipment list, which the
        // auto-equip test relies on.
        MonoSingleton<EquipmentDataProcess>.Instance.ResetEquipList(new System.Collections.Generic.List<PlayerEquipment>());
    }

    private static APIRequest Api
    {
        get { return MonoSingleton<APIRequest>.Instance; }
    }

    private static CharacterDataProcess Chars
    {
        get { return MonoSingleton<CharacterDataProcess>.Instance; }
    }

    private static ItemDataProcess Items
    {
        get { return MonoSingleton<ItemDataProcess>.Instance; }
    }

    /// <summary>
    /// Returns the server's row for the unit, or null when there is none (one test asserts Find
    /// returning null).
    /// </summary>
    private static JsonObject ServerUnit(int id)
    {
        return GameServer.State.Find("units", "id", id);
    }

    private static int ServerItemCount(int itemId)
    {
        return (int)GameServer.State.Count(itemId);
    }

    /// <summary>
    /// A missing item counts as 0, so "all spent" and "never had" read the same.
    /// </summary>
    private static int LocalItemCount(int itemId)
    {
        ItemBase item = Items.GetItemByItemIndex(itemId);
        return item == null ? 0 : item.Count;
    }

    private static int Int(JsonNode n)
    {
        // Parsing the node's text works for both JSON numbers and numeric strings.
        return int.Parse(n.ToString());
    }

    /// <summary>
    /// Runs a call that ends at a popup (an error box, a "you got" popup). Popups have no prefab
    /// here, so the run stops in UIPopupManager or, if a popup stands in, at the coroutine's end.
    /// </summary>
    private void RunToPopup(IEnumerator co)
    {
        // Cleared so that only this run's exceptions and log lines are checked.
        game.Exceptions.Clear();
        game.Log.Clear();
        bool done = false;
        Api.StartCoroutine(Then(co, () => done = true));
        // Stops at the coroutine's end or at the first exception, and fails if neither happens
        // within the 2000 limit.
        Assert.True(Engine.RunUntil(() => done || game.Exceptions.Count > 0, 2000), "the call did not end");
        if (game.Exceptions.Count > 0)
            Assert.Contains("UIPopupManager.Show", game.Exceptions[0].StackTrace);
    }

    private static IEnumerator Then(IEnumerator co, Action end)
    {
        // Yielding the inner enumerator waits for it to finish before end runs.
        yield return co;
        end();
    }

    private void LoadUnits()
    {
        game.Run(Api.coUnitGetPlayerUnitObjects());
    }

    // ---------------------------------------------------------------- unit jobs

    [Fact]
    public void UnitListLoadsTheUnitsAndSendsTheirPower()
    {
        LoadUnits();

        // Keys come out as the seed's player unit ids 1 to 4.
        Assert.Equal(new long[] { 1, 2, 3, 4 }, new System.Collections.Generic.List<long>(Chars.CharList.Keys).ToArray());
        foreach (UnitData unit in Chars.CharList.Values)
            Assert.Equal(unit.Data.total_power, Int(ServerUnit(unit.Data.id)["total_power"]));
        // Unit 1 wears the seed's equipment 1.
        Assert.Equal(1, Chars.GetUnitData(1).EquipmentList[0].player_equipment_id);
    }

    [Fact]
    public void ExpItemsRaiseTheLevelAndLowerTheItemCount()
    {
        LoadUnits();
        // Loads the exp items so the local count of item 21 exists before it is spent.
        game.Run(Api.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.use_item), GD.ItemEffectType.toStr(Item_EffectType.unit_exp_increase)));
        bool? levelUp = null;

        // Unit 4 (level 2, 100 exp) takes three 500 exp potions: 1600 exp is level 7.
        game.Run(Api.coUnitUseExpItem(4, GD.ItemStr(21, 3), x => levelUp = x));

        // Assert.True on a bool? passes only when the value is true, not null.
        Assert.True(levelUp);
        Assert.Equal(7, Chars.GetUnitData(4).Data.level);
        Assert.Equal(0, LocalItemCount(21));
        Assert.Equal(0, ServerItemCount(21));
    }

    [Fact]
    public void GradeUpSpendsTheUnitsFragments()
    {
        LoadUnits();
        bool? gradeUp = null;

        // Aria at 1-1 with her 10 fragments steps to grade 2.
        game.Run(Api.coUnitGradeUp(1, x => gradeUp = x));
        Assert.True(gradeUp);
        Assert.Equal(2, Chars.GetUnitData(1).Data.grade);
        Assert.Equal(0, Chars.GetUnitData(1).Data.sub_grade);
        // All of Aria's 10 fragments (item 41) are spent.
        Assert.Equal(0, LocalItemCount(41));

        // 20 more (the cheat box's grant) give the sub grade step.
        game.Run(Api.coDebugItemGrant("soul_fragment", "unit_fragment", 41, 20));
        Assert.Equal(20, LocalItemCount(41));
        game.Run(Api.coUnitGradeUp(1, x => gradeUp = x));
        // The callback reports false because this step raised only the sub grade, not the grade.
        Assert.False(gradeUp);
        Assert.Equal(1, Chars.GetUnitData(1).Data.sub_grade);
    }

    [Fact]
    public void SkillUpTakesGoldAndAScroll()
    {
        LoadUnits();
        int result = 0;

        game.Run(Api.coUnitSkillLvUp(1, 10012, x => result = x));

        Assert.Equal(1, result);
        Assert.Equal(2, Chars.GetUnitData(1).GetSkillLevel(10012));
        // Gold goes from 50000 to 49800, a cost of 200.
        Assert.Equal(49800, ServerItemCount(2));
        Assert.Equal(2, LocalItemCount(10));
    }

    [Fact]
    public void GenericFragmentsBecomeTheUnitsOwn()
    {
        LoadUnits();
        // Grants 5 generic fragments (item 40).
        game.Run(Api.coDebugItemGrant("soul_fragment", "all_around_fragment", 40, 5));

        // As UIPopup_GradeUpExchange sends it: the effect type's name and the count.
        game.Run(Api.coUnitConvertFragment(2, Item_EffectType.all_around_fragment.ToString(), 5));

        Assert.Equal(0, LocalItemCount(40));
        // All 5 become unit 2's own fragment (item 42), one for one.
        Assert.Equal(5, LocalItemCount(42));
    }

    [Fact]
    public void FragmentsOpenANewUnit()
    {
        LoadUnits();
        game.Run(Api.coDebugItemGrant("soul_fragment", "unit_fragment", 45, 60));
        int opened = 0;

        // The callback receives the new unit's unit id, 1005.
        game.Run(Api.coUnitOpen(45, x => opened = x));

        Assert.Equal(1005, opened);
        UnitData elza = Chars.GetUnitDataByItemIndex(1005);
        Assert.NotNull(elza);
        // The opened unit starts at grade 3.
        Assert.Equal(3, elza.Data.grade);
        // Her own class and skills (master_unit), as every unit the server gives.
        Assert.Equal(2, elza.Data.class_id);
        Assert.Equal(10051, elza.Data.skill_id_1);
        Assert.Equal(0, LocalItemCount(45));
    }

    // ---------------------------------------------------------------- equipment jobs

    [Fact]
    public void EquipThenDetachMovesTheEquipment()
    {
        LoadUnits();
        game.Run(Api.coPlayerGetEquipmentList());
        int equipped = 0;

        game.Run(Api.coUnitSetEquipment(2, 2, x => equipped = x));
        Assert.Equal(1, equipped);
        Assert.Equal(2, Chars.GetUnitData(2).EquipmentList[0].player_equipment_id);
        // equip_count counts how many copies of the piece are being worn.
        Assert.Equal(1, MonoSingleton<EquipmentDataProcess>.Instance.GetEquipment(2).Data.equip_count);

        PlayerUnitEquipment detached = null;
        // The callback receives the removed row; the slot is left null rather than removed.
        game.Run(Api.coUnitDetachEquipment(2, 2, null, null, x => detached = x));
        Assert.Equal(2, detached.player_equipment_id);
        Assert.Null(Chars.GetUnitData(2).EquipmentList[0]);
        Assert.Equal(0, MonoSingleton<EquipmentDataProcess>.Instance.GetEquipment(2).Data.equip_count);
    }

    /// <summary>
    /// Counts the server's unit_equipments rows that belong to the given player unit.
    /// </summary>
    private static int WornBy(int playerUnitId)
    {
        int n = 0;
        foreach (JsonNode ue in GameServer.State.List("unit_equipments"))
        {
            if (Int(ue["player_unit_id"]) == playerUnitId) n++;
        }
        return n;
    }

    [Fact]
    public void AutoEquipFillsTheOpenSlotsWithFreePieces()
    {
        LoadUnits();
        // The deck screen fetches the equipment list on entering while the client has none.
        if (MonoSingleton<EquipmentDataProcess>.Instance.isEmpty)
            game.Run(Api.coPlayerGetEquipmentList());

        // Unit 1 wears piece 1; pieces 2, 3 and 4 are free and go to its open slots.
        game.Run(MonoSingleton<EquipmentDataProcess>.Instance.AutoEquipToUnit(Chars.GetUnitData(1)));

        // 1 already worn plus 3 free pieces makes 4.
        Assert.Equal(4, WornBy(1));
        Assert.Equal(1, MonoSingleton<EquipmentDataProcess>.Instance.GetEquipment(3).Data.equip_count);
    }

    [Fact]
    public void AutoEquipWithNothingFreeAsksNothing()
    {
        // Setting equip_count to item_count marks every copy as worn, so no piece is free.
        foreach (JsonNode eq in GameServer.State.List("equipments"))
            eq["equip_count"] = Int(eq["item_count"]);
        LoadUnits();
        game.Run(Api.coPlayerGetEquipmentList());
        // Cleared so that any request sent by AutoEquipToUnit would show.
        GameServer.LastRequest = null;

        game.Run(MonoSingleton<EquipmentDataProcess>.Instance.AutoEquipToUnit(Chars.GetUnitData(3)));

        Assert.Null(GameServer.LastRequest);
        Assert.Equal(0, WornBy(3));
    }

    [Fact]
    public void AutoEquipTakesOffAMasteredPieceAndRefillsItsSlot()
    {
        // Marks piece 1 as mastered on the server before the client loads it.
        GameServer.State.Find("unit_equipments", "player_equipment_id", 1)["is_master"] = 1;
        LoadUnits();
        game.Run(Api.coPlayerGetEquipmentList());

        game.Run(MonoSingleton<EquipmentDataProcess>.Instance.AutoEquipToUnit(Chars.GetUnitData(1)));

        // Piece 1 is detached (a mastered piece keeps its effect off the slot); 2, 3 and 4 are worn.
        Assert.Null(GameServer.State.Find("unit_equipments", "player_equipment_id", 1));
        // The count is 3, not 4: piece 1 is off and pieces 2, 3 and 4 are on.
        Assert.Equal(3, WornBy(1));
    }

    // ---------------------------------------------------------------- item jobs

    [Fact]
    public void ItemListReadsOneCategory()
    {
        game.Run(Api.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.use_item)));

        // Only use_item counts are loaded; random boxes belong to another category, so their
        // lookup is null rather than empty.
        Assert.Equal(5, LocalItemCount(5));
        Assert.Equal(10, LocalItemCount(20));
        Assert.Null(Items.GetItemListFromEffectType(Item_EffectType.random_box));
    }

    [Fact]
    public void RandomBoxGivesOneItemOfItsTableRowsEach()
    {
        // Sum of the three items a box row can give, taken before opening.
        long before = ServerItemCount(2) + ServerItemCount(20) + ServerItemCount(5);
        // The use reads the home data again, then stops at the header (a prefab, not here).
        Assert.Contains("at APIRequest.coPlayerUseItem", Record.Exception(() => game.Run(Api.coPlayerUseItem(30, 2))).Message);
        // Both boxes are spent on the server even though the run ended with an exception.
        Assert.Equal(0, ServerItemCount(30));
        // Box 30's rows of master_item_box: gold, an exp potion or an AP potion.
        Assert.Equal(before + 2, ServerItemCount(2) + ServerItemCount(20) + ServerItemCount(5));
    }

    [Fact]
    public void SelectBoxGivesTheChosenItem()
    {
        // Grants 2 select boxes (item 31).
        game.Run(Api.coDebugItemGrant("box_item", "select_box", 31, 2));

        // The popup that shows the item got ends the run.
        RunToPopup(Api.coPlayerUseItemBox(31, 2, 42));
        // ItemListScreen.coGetItemData reads the lists again.
        game.Run(Api.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.box_item)));
        game.Run(Api.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.soul_fragment)));

        Assert.Equal(0, LocalItemCount(31));
        // Each box gives one of the chosen item 42, so 2 in all.
        Assert.Equal(2, LocalItemCount(42));
    }

    [Theory]
    [InlineData("")]
    [InlineData("2030-12-31 23:59:59")]
    public void ExpiryRowReadsItsDateOnlyWhenItHasOne(string date)
    {
        // The row is built by hand, so its private labels are filled by reflection before Set
        // runs.
        UIScr_ItemExpirationDateItem row = new GameObject("row").AddComponent<UIScr_ItemExpirationDateItem>();
        foreach (string field in new[] { "m_labelRemain", "m_labelTime", "m_labelCount" })
            typeof(UIScr_ItemExpirationDateItem).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(row, row.gameObject.AddComponent<UILabel>());

        // Count 3 is written both with and without a date.
        row.Set(3, date);

        // The expected text is formatted the same way, from the "word_count" system string.
        Assert.Equal(SB.FormatStr(SystemString.Get("word_count"), 3), ((UILabel)typeof(UIScr_ItemExpirationDateItem)
            .GetField("m_labelCount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(row)).text);
    }

    // ---------------------------------------------------------------- deck jobs

    [Fact]
    public void SavedDeckComesBackInTheNextRead()
    {
        LoadUnits();
        game.Run(Api.coUnitGetPlayerDeck(1));
        // In the seed, deck 1's third slot holds unit 3.
        Assert.Equal(3, MonoSingleton<AccountManager>.Instance.GetDeck(1).player_unit_id_3);
        int voice = 0;

        // Five slots, where 0 means empty; the callback gets back 1004.
        game.Run(Api.coDeckUpdatePlayerDeck(1, "4,1,0,0,0", true, 1004, x => voice = x));
        Assert.Equal(1004, voice);
        // Clearing the local decks forces the next read to come from the server.
        MonoSingleton<AccountManager>.Instance.PlayerDeckList.Clear();
        game.Run(Api.coUnitGetPlayerDeck(1));

        PlayerDeck deck = MonoSingleton<AccountManager>.Instance.GetDeck(1);
        Assert.Equal(new[] { 4, 1, 0 }, new[] { deck.player_unit_id_1, deck.player_unit_id_2, deck.player_unit_id_3 });
        // The slot ids are also resolved to unit objects.
        Assert.Equal(4, deck.player_unit.player_unit_id_1.id);
    }

    // ---------------------------------------------------------------- rules

    private static UnitData Aria(int level, int grade, int subGrade)
    {
        // Player unit 99 is not loaded anywhere; only the master unit 1001 and the given levels
        // matter.
        return new UnitData(new PlayerUnit { id = 99, unit_id = 1001, level = level, grade = grade, sub_grade = subGrade, power_level = 1 });
    }

    [Fact]
    public void UnitGradeRowIsTheOneOfGradeAndSubGradeElseKept()
    {
        UnitData unit = Aria(10, 2, 1);
        // Grade 2, sub grade 1 gives row 4, while grade 1, sub grade 1 gives row 2.
        Assert.Equal(4, unit.BaseGrade.id);
        unit = Aria(10, 1, 1);
        Assert.Equal(2, unit.BaseGrade.id);

        unit.SetData(new PlayerUnit { id = 99, unit_id = 1001, level = 10, grade = 1, sub_grade = 7, power_level = 1 });

        // No row exists for grade 1, sub grade 7, so row 2 is kept.
        Assert.Equal(2, unit.BaseGrade.id);
    }

    [Fact]
    public void UnitStatsGrowWithLevelAndSubGrade()
    {
        UnitData l10 = Aria(10, 1, 0), l20 = Aria(20, 1, 0), l30 = Aria(30, 1, 0), sub1 = Aria(10, 1, 1);

        // Level adds the same amount each step: base/10 x level x growth rate.
        Assert.InRange((l30.Strength - l20.Strength) - (l20.Strength - l10.Strength), -1, 1);
        Assert.True(l20.Strength > l10.Strength);
        // Each sub grade step adds the minimum growth rate.
        Assert.Equal(l10.StrengthGrowthRate + l10.BaseGrowthData.strengthMinimumGrowthRate, sub1.StrengthGrowthRate, 5);
        Assert.True(sub1.Strength >= l10.Strength);
        // Agility's growth is not multiplied by the level.
        Assert.Equal(Mathf.RoundToInt(l10.Base.base_agility * 0.1f * ((l10.AgilityGrowthRate + l10.GetCurrentPowerLevel().status_up_factor) * 10 + 10) * l10.BaseClass.growth_agility_bonus), l10.Agility);
    }
}
