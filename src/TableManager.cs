using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the master tables. Initialize reads each table's CSV text from Resources (the file is named
/// after the table, e.g. Resources/master_item.csv for master_itemList) through the table's own
/// SetRow, then builds the lookups that the screens use from those tables. Every call makes new
/// tables, so a second call (the cheat box's reload) replaces the first one's data. Until the first
/// call the fields are null.
/// </summary>
public class TableManager : Singleton<TableManager>
{
	public animationList animationList;
	public basicdataList basicdataList;
	public bgmplayList bgmplayList;
	public chapterList chapterList;
	public master_chat_roomList chat_roomList;
	public class_upList class_upList;
	public master_colosseo_ranking_reward_groupList colosseo_ranking_reward_groupList;
	public continentList continentList;
	public master_enemyList enemyList;
	public master_enemy_groupList enemy_groupList;
	public master_equipmentList equipmentList;
	public equipment_iconList equipment_iconList;
	public master_facilityList facilityList;
	public master_gachaList gachaList;
	public master_gacha_auction_ranking_reward_detailList master_gacha_auction_ranking_reward_detailList;
	public master_gradeList gradeList;
	public master_itemList itemList;
	public master_item_boxList item_boxList;
	public item_iconList item_iconList;
	public master_magic_stone_fund_alchemy_scheduleList magic_stone_fund_alchemy_scheduleList;
	public magic_stone_fund_categoryList magic_stone_fund_categoryList;
	public master_magic_stone_fund_darkmatter_scheduleList magic_stone_fund_darkmatter_scheduleList;
	public master_contentList master_contentList;
	public master_content_groupList master_content_groupList;
	public master_missionList missionList;
	public master_mission_rewardList mission_rewardList;
	public mypage_bannerList mypage_bannerList;
	public naviList naviList;
	public master_player_expList player_expList;
	public player_nameList player_nameList;
	public master_questList questList;
	public server_errorList server_errorList;
	public master_shopList shopList;
	public master_shop_itemList shop_itemList;
	public master_skillList skillList;
	public master_skill_upList skill_upList;
	public skillstringList skillstringList;
	public soundList soundlist;
	public master_special_shopList special_shopList;
	public master_special_shop_itemList special_shop_itemList;
	public master_special_shop_item_packList special_shop_item_packList;
	public master_stampList stampList;
	public systemstringList systemstringList;
	public master_unitList unitList;
	public master_unit_expList unit_expList;
	public unit_iconList unit_iconList;
	public master_unit_mystiqueList unit_mystiqueList;
	public master_unit_proposalList unit_proposalList;
	public master_unit_role_typeList unit_role_typeList;
	public master_unit_rscList unit_rscList;
	public unit_voiceList unit_voiceList;
	public master_vipList vipList;
	public vip_privilege_groupList vip_privilege_groupList;

	private master_unit_attack_orderList unit_attack_orderList;
	private unit_grade_growthList unit_grade_growthList;

	/// <summary>Grade rows by grade_number.</summary>
	public Dictionary<int, List<master_gradeRow>> gradeDictionary;
	/// <summary>Main quests by chapter_id, in table order.</summary>
	public Dictionary<int, List<master_questRow>> mainQuestDictionary;
	/// <summary>Unit quests by unit_id, in table order.</summary>
	public Dictionary<int, List<master_questRow>> unitQuestDictionary;
	/// <summary>Ids of the unit quests that a quest's clear opens, by that quest's id (the first quest of each unit's chain).</summary>
	public Dictionary<int, List<int>> openUnitQuestDictionary;
	/// <summary>Waves by quest_id.</summary>
	public Dictionary<int, List<master_waveRow>> waveDictionary;
	/// <summary>Drops by wave_id.</summary>
	public Dictionary<int, List<master_item_dropRow>> itemDropDictionary;
	/// <summary>Deck rules by quest_id.</summary>
	public Dictionary<int, List<master_party_edit_ruleRow>> party_ruleDictionary;
	/// <summary>Power-up steps by role type.</summary>
	public Dictionary<int, List<master_power_upRow>> powerDictionary;
	/// <summary>Effects by skill_id.</summary>
	public Dictionary<int, List<skill_effectRow>> skill_effectDictionary;
	/// <summary>Tagged units by tag_id.</summary>
	public Dictionary<int, List<master_unit_tagRow>> unitTagDictionary;
	/// <summary>Mystique skills by unit_id.</summary>
	public Dictionary<int, List<master_unit_mystiqueRow>> unit_mystiqueDictionary;
	/// <summary>Proposals by unit_id.</summary>
	public Dictionary<int, List<master_unit_proposalRow>> unit_proposalDictionary;
	/// <summary>Proposals by facility_id.</summary>
	public Dictionary<int, List<master_unit_proposalRow>> unit_proposalFacility;
	/// <summary>Privileges by vip_id.</summary>
	public Dictionary<int, List<master_vip_privilegeRow>> vipPrivilegeDictionary;
	/// <summary>Rewards by mission_id.</summary>
	public Dictionary<int, List<master_mission_rewardRow>> mission_rewardDictionary;
	/// <summary>Ranking rewards by reward_group_id.</summary>
	public Dictionary<int, List<master_colosseo_ranking_reward_detailRow>> colosseo_ranking_reward_detailDictionary;
	/// <summary>Texture variations of player units by unit_id (rows without an enemy_id).</summary>
	public Dictionary<int, List<unit_variation_rscRow>> unit_variation_rscDictionary;
	/// <summary>Texture variations of enemies by enemy_id.</summary>
	public Dictionary<int, List<unit_variation_rscRow>> enemy_variation_rscDictionary;
	/// <summary>Texture variations by facility_id.</summary>
	public Dictionary<int, List<facility_variation_rscRow>> facility_variation_rscDictionary;
	/// <summary>Items by effect_type.</summary>
	public Dictionary<string, List<master_itemRow>> itemEffectTypeList;
	/// <summary>Unit fragment items by the unit id in their effect_value.</summary>
	public Dictionary<int, master_itemRow> unit_fragmentList;
	/// <summary>Same-grade fragment items by the grade in their effect_value.</summary>
	public Dictionary<int, master_itemRow> grade_fragmentList;
	/// <summary>Same-class fragment items by the class id in their effect_value.</summary>
	public Dictionary<int, master_itemRow> class_fragmentList;
	/// <summary>Where an item can be had (shops selling it, gachas holding it, quests dropping it), by item id.</summary>
	public Dictionary<int, List<HowToGetData>> howToGetItemList;
	/// <summary>The same for equipment, by equipment id.</summary>
	public Dictionary<int, List<HowToGetData>> howToGetEquipList;
	public List<master_special_shopRow> special_shopArrayList;
	public List<master_stampRow> stampDataList;

	/// <summary>Highest level in player_exp.</summary>
	public int MaxPlayerLevel { get; private set; }
	/// <summary>Highest level in skill_up (a skill without a next skill_up row is at the top).</summary>
	public int MaxSkillLevel { get; private set; }
	/// <summary>Id of the dark matter item (0 when the item table has none).</summary>
	public int Dark_MatterItemIndex { get; private set; }
	/// <summary>Id of the RA level-up material.</summary>
	public int RA_SkillScrollItemIndex { get; private set; }
	/// <summary>Id of the skill level-up material.</summary>
	public int SkillScrollItemIndex { get; private set; }

	public IEnumerator Initialize()
	{
		animationList = Load(new animationList(), "animation");
		basicdataList = Load(new basicdataList(), "basicdata");
		bgmplayList = Load(new bgmplayList(), "bgmplay");
		chapterList = Load(new chapterList(), "chapter");
		chat_roomList = Load(new master_chat_roomList(), "master_chat_room");
		class_upList = Load(new class_upList(), "class_up");
		colosseo_ranking_reward_groupList = Load(new master_colosseo_ranking_reward_groupList(), "master_colosseo_ranking_reward_group");
		continentList = Load(new continentList(), "continent");
		enemyList = Load(new master_enemyList(), "master_enemy");
		enemy_groupList = Load(new master_enemy_groupList(), "master_enemy_group");
		equipmentList = Load(new master_equipmentList(), "master_equipment");
		equipment_iconList = Load(new equipment_iconList(), "equipment_icon");
		facilityList = Load(new master_facilityList(), "master_facility");
		gachaList = Load(new master_gachaList(), "master_gacha");
		master_gacha_auction_ranking_reward_detailList = Load(new master_gacha_auction_ranking_reward_detailList(), "master_gacha_auction_ranking_reward_detail");
		gradeList = Load(new master_gradeList(), "master_grade");
		itemList = Load(new master_itemList(), "master_item");
		item_boxList = Load(new master_item_boxList(), "master_item_box");
		item_iconList = Load(new item_iconList(), "item_icon");
		magic_stone_fund_alchemy_scheduleList = Load(new master_magic_stone_fund_alchemy_scheduleList(), "master_magic_stone_fund_alchemy_schedule");
		magic_stone_fund_categoryList = Load(new magic_stone_fund_categoryList(), "magic_stone_fund_category");
		magic_stone_fund_darkmatter_scheduleList = Load(new master_magic_stone_fund_darkmatter_scheduleList(), "master_magic_stone_fund_darkmatter_schedule");
		master_contentList = Load(new master_contentList(), "master_content");
		master_content_groupList = Load(new master_content_groupList(), "master_content_group");
		missionList = Load(new master_missionList(), "master_mission");
		mission_rewardList = Load(new master_mission_rewardList(), "master_mission_reward");
		mypage_bannerList = Load(new mypage_bannerList(), "mypage_banner");
		naviList = Load(new naviList(), "navi");
		player_expList = Load(new master_player_expList(), "master_player_exp");
		player_nameList = Load(new player_nameList(), "player_name");
		questList = Load(new master_questList(), "master_quest");
		server_errorList = Load(new server_errorList(), "server_error");
		shopList = Load(new master_shopList(), "master_shop");
		shop_itemList = Load(new master_shop_itemList(), "master_shop_item");
		skillList = Load(new master_skillList(), "master_skill");
		skill_upList = Load(new master_skill_upList(), "master_skill_up");
		skillstringList = Load(new skillstringList(), "skillstring");
		soundlist = Load(new soundList(), "sound");
		special_shopList = Load(new master_special_shopList(), "master_special_shop");
		special_shop_itemList = Load(new master_special_shop_itemList(), "master_special_shop_item");
		special_shop_item_packList = Load(new master_special_shop_item_packList(), "master_special_shop_item_pack");
		stampList = Load(new master_stampList(), "master_stamp");
		systemstringList = Load(new systemstringList(), "systemstring");
		unitList = Load(new master_unitList(), "master_unit");
		unit_expList = Load(new master_unit_expList(), "master_unit_exp");
		unit_iconList = Load(new unit_iconList(), "unit_icon");
		unit_mystiqueList = Load(new master_unit_mystiqueList(), "master_unit_mystique");
		unit_proposalList = Load(new master_unit_proposalList(), "master_unit_proposal");
		unit_role_typeList = Load(new master_unit_role_typeList(), "master_unit_role_type");
		unit_rscList = Load(new master_unit_rscList(), "master_unit_rsc");
		unit_voiceList = Load(new unit_voiceList(), "unit_voice");
		vipList = Load(new master_vipList(), "master_vip");
		vip_privilege_groupList = Load(new vip_privilege_groupList(), "vip_privilege_group");
		unit_attack_orderList = Load(new master_unit_attack_orderList(), "master_unit_attack_order");
		unit_grade_growthList = Load(new unit_grade_growthList(), "unit_grade_growth");

		master_waveList waveList = Load(new master_waveList(), "master_wave");
		master_item_dropList item_dropList = Load(new master_item_dropList(), "master_item_drop");
		master_party_edit_ruleList party_edit_ruleList = Load(new master_party_edit_ruleList(), "master_party_edit_rule");
		master_power_upList power_upList = Load(new master_power_upList(), "master_power_up");
		skill_effectList skill_effectList = Load(new skill_effectList(), "skill_effect");
		master_unit_tagList unit_tagList = Load(new master_unit_tagList(), "master_unit_tag");
		master_vip_privilegeList vip_privilegeList = Load(new master_vip_privilegeList(), "master_vip_privilege");
		master_colosseo_ranking_reward_detailList colosseo_ranking_reward_detailList = Load(new master_colosseo_ranking_reward_detailList(), "master_colosseo_ranking_reward_detail");
		unit_variation_rscList unit_variation_rscList = Load(new unit_variation_rscList(), "unit_variation_rsc");
		facility_variation_rscList facility_variation_rscList = Load(new facility_variation_rscList(), "facility_variation_rsc");
		master_gacha_contentsList gacha_contentsList = Load(new master_gacha_contentsList(), "master_gacha_contents");

		gradeDictionary = GroupBy(gradeList.Data.Values, row => row.grade_number);

		string mainType = GD.QuestType.toStr(QuestType.main);
		string unitType = GD.QuestType.toStr(QuestType.unit);
		mainQuestDictionary = new Dictionary<int, List<master_questRow>>();
		unitQuestDictionary = new Dictionary<int, List<master_questRow>>();
		openUnitQuestDictionary = new Dictionary<int, List<int>>();
		foreach (master_questRow row in questList.Data.Values)
		{
			if (row.type == mainType)
				AddTo(mainQuestDictionary, row.chapter_id, row);
			else if (row.type == unitType)
			{
				AddTo(unitQuestDictionary, row.unit_id, row);
				master_questRow required = questList.GetRow(row.required_quest_id);
				if (required != null && required.type != unitType)
					AddTo(openUnitQuestDictionary, required.id, row.id);
			}
		}

		waveDictionary = GroupBy(waveList.Data.Values, row => row.quest_id);
		itemDropDictionary = GroupBy(item_dropList.Data.Values, row => row.wave_id);
		party_ruleDictionary = GroupBy(party_edit_ruleList.Data.Values, row => row.quest_id);
		powerDictionary = GroupBy(power_upList.Data.Values, row => row.type);
		skill_effectDictionary = GroupBy(skill_effectList.Data.Values, row => row.skill_id);
		unitTagDictionary = GroupBy(unit_tagList.Data.Values, row => row.tag_id);
		unit_mystiqueDictionary = GroupBy(unit_mystiqueList.Data.Values, row => row.unit_id);

		unit_proposalDictionary = new Dictionary<int, List<master_unit_proposalRow>>();
		unit_proposalFacility = new Dictionary<int, List<master_unit_proposalRow>>();
		foreach (master_unit_proposalRow row in unit_proposalList.Data.Values)
		{
			AddTo(unit_proposalDictionary, row.unit_id, row);
			if (row.facility_id != 0)
				AddTo(unit_proposalFacility, row.facility_id, row);
		}

		vipPrivilegeDictionary = GroupBy(vip_privilegeList.Data.Values, row => row.vip_id);
		mission_rewardDictionary = GroupBy(mission_rewardList.Data.Values, row => row.mission_id);
		colosseo_ranking_reward_detailDictionary = GroupBy(colosseo_ranking_reward_detailList.Data.Values, row => row.reward_group_id);

		unit_variation_rscDictionary = new Dictionary<int, List<unit_variation_rscRow>>();
		enemy_variation_rscDictionary = new Dictionary<int, List<unit_variation_rscRow>>();
		foreach (unit_variation_rscRow row in unit_variation_rscList.Data.Values)
		{
			if (row.enemy_id != 0)
				AddTo(enemy_variation_rscDictionary, row.enemy_id, row);
			else
				AddTo(unit_variation_rscDictionary, row.unit_id, row);
		}

		facility_variation_rscDictionary = GroupBy(facility_variation_rscList.Data.Values, row => row.facility_id);

		string unitFragment = GD.ItemEffectType.toStr(Item_EffectType.unit_fragment);
		string gradeFragment = GD.ItemEffectType.toStr(Item_EffectType.same_grade_fragment);
		string classFragment = GD.ItemEffectType.toStr(Item_EffectType.same_class_fragment);
		itemEffectTypeList = new Dictionary<string, List<master_itemRow>>();
		unit_fragmentList = new Dictionary<int, master_itemRow>();
		grade_fragmentList = new Dictionary<int, master_itemRow>();
		class_fragmentList = new Dictionary<int, master_itemRow>();
		foreach (master_itemRow row in itemList.Data.Values)
		{
			AddTo(itemEffectTypeList, row.effect_type, row);
			if (row.effect_type == unitFragment)
				unit_fragmentList[row.effect_value] = row;
			else if (row.effect_type == gradeFragment)
				grade_fragmentList[row.effect_value] = row;
			else if (row.effect_type == classFragment)
				class_fragmentList[row.effect_value] = row;
		}
		Dark_MatterItemIndex = FirstItemId(Item_EffectType.dark_matter);
		RA_SkillScrollItemIndex = FirstItemId(Item_EffectType.ra_level_up_material);
		SkillScrollItemIndex = FirstItemId(Item_EffectType.skill_level_up_material);

		howToGetItemList = new Dictionary<int, List<HowToGetData>>();
		howToGetEquipList = new Dictionary<int, List<HowToGetData>>();
		foreach (master_shop_itemRow item in shop_itemList.Data.Values)
		{
			foreach (master_shopRow shop in shopList.Data.Values)
			{
				if (shop.item_group == item.item_group)
					AddHowToGet(howToGetItemList, item.item_id, HowToGetData.Type.shop, shop.id);
			}
		}
		foreach (master_gacha_contentsRow content in gacha_contentsList.Data.Values)
		{
			if (content.item_id != 0)
				AddHowToGet(howToGetItemList, content.item_id, HowToGetData.Type.gacha, content.gacha_id);
			if (content.equipment_id != 0)
				AddHowToGet(howToGetEquipList, content.equipment_id, HowToGetData.Type.gacha, content.gacha_id);
		}
		foreach (master_item_dropRow drop in item_dropList.Data.Values)
		{
			master_waveRow wave = waveList.GetRow(drop.wave_id);
			if (wave == null)
				continue;
			if (drop.item_id != 0)
				AddHowToGet(howToGetItemList, drop.item_id, HowToGetData.Type.quest, wave.quest_id);
			if (drop.equipment_id != 0)
				AddHowToGet(howToGetEquipList, drop.equipment_id, HowToGetData.Type.quest, wave.quest_id);
		}

		special_shopArrayList = new List<master_special_shopRow>(special_shopList.Data.Values);
		stampDataList = new List<master_stampRow>(stampList.Data.Values);

		MaxPlayerLevel = 0;
		foreach (int level in player_expList.Data.Keys)
			MaxPlayerLevel = Math.Max(MaxPlayerLevel, level);
		MaxSkillLevel = 0;
		foreach (int level in skill_upList.Data.Keys)
			MaxSkillLevel = Math.Max(MaxSkillLevel, level);

		yield break;
	}

	/// <summary>
	/// Effect rows of a skill, or null when the skill has none.
	/// </summary>
	public List<skill_effectRow> GetSkillEffectList(int skill_id)
	{
		List<skill_effectRow> list = null;
		skill_effectDictionary.TryGetValue(skill_id, out list);
		return list;
	}

	/// <summary>
	/// A unit's attack order at a grade, by order_number: the rows for that grade and the rows with
	/// grade 0, which serve every grade. Null when the unit has none.
	/// </summary>
	public List<master_unit_attack_orderRow> GetUnitAttackOrderList(int unit_id, int grade)
	{
		List<master_unit_attack_orderRow> list = new List<master_unit_attack_orderRow>();
		foreach (master_unit_attack_orderRow row in unit_attack_orderList.Data.Values)
		{
			if (row.unit_id == unit_id && (row.grade_id == grade || row.grade_id == 0))
				list.Add(row);
		}
		if (list.Count == 0)
			return null;
		list.Sort((a, b) => a.order_number.CompareTo(b.order_number));
		return list;
	}

	/// <summary>
	/// The growth rates of a unit at a grade, from its unit_grade_growth rows (type health,
	/// strength, intelligence or agility). Stats without a row keep rate 1 and minimum 0.
	/// </summary>
	public UnitGradeGrowthData GetUnitGradeGrowthRateData(int unit_id, int grade)
	{
		UnitGradeGrowthData data = new UnitGradeGrowthData();
		foreach (unit_grade_growthRow row in unit_grade_growthList.Data.Values)
		{
			if (row.unit_id != unit_id || row.grade_number != grade)
				continue;
			switch (row.type)
			{
				case "health":
					data.healthGrowthRate = row.growth_rate;
					data.healthMinimumGrowthRate = row.minimum_growth_rate;
					break;
				case "strength":
					data.strengthGrowthRate = row.growth_rate;
					data.strengthMinimumGrowthRate = row.minimum_growth_rate;
					break;
				case "intelligence":
					data.intelligenceGrowthRate = row.growth_rate;
					data.intelligenceMinimumGrowthRate = row.minimum_growth_rate;
					break;
				case "agility":
					data.agilityGrowthRate = row.growth_rate;
					data.agilityMinimumGrowthRate = row.minimum_growth_rate;
					break;
			}
		}
		return data;
	}

	/// <summary>
	/// Id of the content group named contents_type, 0 when there is none.
	/// </summary>
	public int ContentGroupID(string contents_type)
	{
		foreach (master_content_groupRow row in master_content_groupList.Data.Values)
		{
			if (row.name == contents_type)
				return row.id;
		}
		return 0;
	}

	/// <summary>
	/// Fills the table from Resources/&lt;name&gt;; a table without a file stays empty. SetRow stops at
	/// a cell it cannot convert: the rows before it stay, the rest of that table is not read, and
	/// the other tables still load.
	/// </summary>
	private static T Load<T>(T table, string name) where T : BaseTableList
	{
		TextAsset asset = Resources.Load<TextAsset>(name);
		if (asset == null)
			return table;
		try
		{
			table.SetRow(asset.text);
		}
		catch (Exception e)
		{
			Debug.LogError("TableManager: " + name + ": " + e.Message);
		}
		return table;
	}

	private static Dictionary<K, List<V>> GroupBy<K, V>(IEnumerable<V> rows, Func<V, K> key)
	{
		Dictionary<K, List<V>> dictionary = new Dictionary<K, List<V>>();
		foreach (V row in rows)
			AddTo(dictionary, key(row), row);
		return dictionary;
	}

	private static void AddTo<K, V>(Dictionary<K, List<V>> dictionary, K key, V value)
	{
		List<V> list;
		if (!dictionary.TryGetValue(key, out list))
		{
			list = new List<V>();
			dictionary.Add(key, list);
		}
		list.Add(value);
	}

	private static void AddHowToGet(Dictionary<int, List<HowToGetData>> dictionary, int key, HowToGetData.Type type, int id)
	{
		List<HowToGetData> list;
		if (dictionary.TryGetValue(key, out list) && list.Exists(x => x.type == type && x.id == id))
			return;
		AddTo(dictionary, key, new HowToGetData { type = type, id = id });
	}

	private int FirstItemId(Item_EffectType type)
	{
		List<master_itemRow> list;
		if (itemEffectTypeList.TryGetValue(GD.ItemEffectType.toStr(type), out list) && list.Count > 0)
			return (int)list[0].id;
		return 0;
	}
}
