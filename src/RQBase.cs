using UnityEngine;

/// <summary>
/// RQ Default Class
/// </summary>
public class RQBase {
}

/// <summary>
/// RQ Login First Class
/// </summary>
public class RQLoginFirst : RQBase {
	/// <summary>
	/// Every field in these request classes starts at string.Empty or 0, so a field left unset goes
	/// out as an empty string or zero, never as null.
	/// </summary>
	public string platform = string.Empty;
	/// <summary>
	/// Field names are the parameter names the request is sent with. Both snake_case and camelCase
	/// appear in this file, and each must be kept exactly as written.
	/// </summary>
	public string device_uniq_id = string.Empty;
	public RQLoginFirst() : base() { }
}

/// <summary>
/// RQ Login Default Class
/// </summary>
public class RQLoginDefault : RQBase {
	/// <summary>
	/// Both values start empty; the sender has to fill them before the request goes out.
	/// </summary>
	public string hash = string.Empty;
	public string sign = string.Empty;
	public RQLoginDefault() : base() { }
}

/// <summary>
/// RQ Server Index Class
/// </summary>
public class RQServerIndex : RQBase {
	/// <summary>
	/// An id of 0 is sent as is when the caller does not set one.
	/// </summary>
	public int player_server_id = 0;
	public RQServerIndex() : base() { }
}

/// <summary>
/// RQ Union Servant Request Class
/// </summary>
public class RQUnionServantRequest : RQBase {
	/// <summary>
	/// These union request ids are long, while most ids in this file are int. Narrowing to int
	/// would cut off values above 2,147,483,647.
	/// </summary>
	public long servant_id = 0;
	public RQUnionServantRequest() : base() { }
}

/// <summary>
/// RQ Union Officer Request Class
/// </summary>
public class RQUnionOfficerRequest : RQBase {
	public long officer_id = 0;
	public RQUnionOfficerRequest() : base() { }
}

/// <summary>
/// RQ Union Officer Agree Class
/// </summary>
public class RQUnionOfficerAgree : RQBase {
	/// <summary>
	/// Uses the id of the request record itself, not the officer's id.
	/// </summary>
	public long union_officer_request_id = 0;
	public RQUnionOfficerAgree() : base() { }
}

/// <summary>
/// RQ Union Officer Cancel Class
/// </summary>
public class RQUnionOfficerCancel : RQBase {
	public long union_officer_request_id = 0;
	public RQUnionOfficerCancel() : base() { }
}

/// <summary>
/// RQ Union Servant Agree Class
/// </summary>
public class RQUnionServantAgree : RQBase {
	/// <summary>
	/// Uses the id of the request record itself, not the servant's id.
	/// </summary>
	public long union_servant_request_id = 0;
	public RQUnionServantAgree() : base() { }
}

/// <summary>
/// RQ Union Servant Cancel Class
/// </summary>
public class RQUnionServantCancel : RQBase {
	public long union_servant_request_id = 0;
	public RQUnionServantCancel() : base() { }
}

/// <summary>
/// RQ Unit Get Player Unit Objects Class
/// </summary>
public class RQUnitGetPlayerUnitObjects : RQBase {
	/// <summary>
	/// Several ids go out together as one string, not as an array. The same applies to every field
	/// below named *_array, *_ids or *IdArray.
	/// </summary>
	public string playerUnitIdArray = string.Empty;
	public RQUnitGetPlayerUnitObjects() : base() { }
}

/// <summary>
/// RQ Unit Get Player Deck Class
/// </summary>
public class RQUnitGetPlayerDeck : RQBase {
	/// <summary>
	/// deck_type is a plain int here and in the quest requests. The values have to agree with what
	/// the server expects.
	/// </summary>
	public int deck_type = 0;
	public RQUnitGetPlayerDeck() : base() { }
}

/// <summary>
/// RQ Deck Update Player Deck Class
/// </summary>
public class RQDeckUpdatePlayerDeck : RQBase {
	public int deck_type = 0;
	/// <summary>
	/// Several unit ids go as one string. This name is snake_case, unlike playerUnitIdArray in the
	/// request above.
	/// </summary>
	public string player_unit_id_array = string.Empty;
	public RQDeckUpdatePlayerDeck() : base() { }
}


/// <summary>
/// RQ Union My Family List Class
/// </summary>
public class RQUnionMyFamilyList : RQBase {
	public long player_id = 0;
	public RQUnionMyFamilyList() : base() { }
}

/// <summary>
/// RQ Quest Start Class
/// </summary>
public class RQQuestStart : RQBase {
	public int quest_id = 0;
	public int deck_type = 0;
	public RQQuestStart() : base() { }
}

/// <summary>
/// RQ Quest Result Class
/// </summary>
public class RQQuestResult : RQBase {
	public int quest_id = 0;
	public int deck_type = 0;
	/// <summary>
	/// status and clear_result are sent as plain ints and default to 0 when unset.
	/// </summary>
	public int status = 0;
	public int clear_result = 0;
	public RQQuestResult() : base() { }
}

/// <summary>
/// RQ Union Get Data Class
/// </summary>
public class RQUnionGetData : RQBase {
	public int union_id = 0;
	public RQUnionGetData() : base() { }
}

/// <summary>
/// RQ Player Get Item List Class
/// </summary>
public class RQPlayerGetItemList : RQBase {
	/// <summary>
	/// Both filters default to an empty string when no value is set.
	/// </summary>
	public string category = string.Empty;
	public string effect_type = string.Empty;
	public RQPlayerGetItemList() : base() { }
}

/// <summary>
/// RQ Debug Item Grant Class
/// </summary>
public class RQDebugItemGrant : RQBase {
	public int item_id = 0;
	public int item_count = 0;
	public string item_category = string.Empty;
	public string item_effect_type = string.Empty;
	public RQDebugItemGrant() : base() { }
}

/// <summary>
/// RQ Unit Use Exp Item Class
/// </summary>
public class RQUnitUseExpItem : RQBase {
	public int player_unit_id = 0;
	/// <summary>
	/// Several item ids are sent as one string.
	/// </summary>
	public string item_id_array = string.Empty;
	public RQUnitUseExpItem() : base() { }
}

/// <summary>
/// RQ Unit Skill Lv Up Class
/// </summary>
public class RQUnitSkillLvUp : RQBase {
	public int player_unit_id = 0;
	public int skill_id = 0;
	public RQUnitSkillLvUp() : base() { }
}

/// <summary>
/// RQ Debug Update Player Level Class
/// </summary>
public class RQDebugUpdatePlayerLevel : RQBase {
	public int level = 0;
	public RQDebugUpdatePlayerLevel() : base() { }
}

/// <summary>
/// RQ Debug Update Player Tutorial Class
/// </summary>
public class RQDebugUpdatePlayerTutorial : RQBase {
	public int tutorial_status = 0;
	public RQDebugUpdatePlayerTutorial() : base() { }

}

/// <summary>
/// RQ Unit Grade Up Class
/// </summary>
public class RQUnitGradeUp : RQBase {
	public int player_unit_id = 0;
	public string item_id_array = string.Empty;
	public RQUnitGradeUp() : base() { }
}

/// <summary>
/// RQ Unit Power Up Class
/// </summary>
public class RQUnitPowerUp : RQBase {
	public int player_unit_id = 0;
	public RQUnitPowerUp() : base() { }
}

/// <summary>
/// RQ Unit Get Player Unit Equip List Class
/// </summary>
public class RQUnitGetPlayerUnitEquipList : RQBase {
	/// <summary>
	/// type is an int here, while several other requests carry type as a string. Each has to match
	/// its own server parameter.
	/// </summary>
	public int type = 0;
	public string playerUnitIdArray = string.Empty;
	public RQUnitGetPlayerUnitEquipList() : base() { }
}

/// <summary>
/// RQ Unit Set Equipment Class
/// </summary>
public class RQUnitSetEquipment : RQBase {
	public int player_unit_id = 0;
	public int player_equipment_id = 0;
	public RQUnitSetEquipment() : base() { }
}

/// <summary>
/// RQ Unit Detach Equipment Class
/// </summary>
public class RQUnitDetachEquipment : RQBase {
	public int player_unit_id = 0;
	public int player_equipment_id = 0;
	public RQUnitDetachEquipment() : base() { }
}

/// <summary>
/// RQ Gacha Get Gacha Objects Class
/// </summary>
public class RQGachaGetGachaObjects : RQBase {

	public int gacha_id = 0;
	public string type = string.Empty;	//デイリーガチャ、プレミアムガチャ用
	public RQGachaGetGachaObjects() : base() { }
}

/// <summary>
/// RQ Gacha Execute Class
/// </summary>
public class RQGachaExecute : RQBase {
	public int gacha_id = 0;
	/// <summary>
	/// count and free default to 0; the caller sets both for every execution.
	/// </summary>
	public int count = 0;
	public int free = 0;
	public RQGachaExecute() : base() { }
}

/// <summary>
/// RQ Player Use Item Class
/// </summary>
public class RQPlayerUseItem : RQBase {
	public int item_id = 0;
	public int use_count = 0;
	public RQPlayerUseItem() : base() { }

}
/// <summary>
/// RQ Player Get Player Objects Class
/// </summary>
public class RQPlayerGetPlayerObjects : RQBase {
	public string player_id_array = string.Empty;
	public RQPlayerGetPlayerObjects() : base() { }

}

/// <summary>
/// RQ Pvp Colosseo Result Class
/// </summary>
public class RQPvpColosseoResult : RQBase {
	public int state = 0;
	/// <summary>
	/// seed is sent as an int and defaults to 0.
	/// </summary>
	public int seed = 0;
	public int force = 0;
	public RQPvpColosseoResult() : base() { }
}

/// <summary>
/// RQ Shop Get Shop Objects Class
/// </summary>
public class RQShopGetShopObjects : RQBase {
	public string type = string.Empty;
	public RQShopGetShopObjects() : base() { }
}

/// <summary>
/// RQ Shop Buy Shop Item Class
/// </summary>
public class RQShopBuyShopItem : RQBase{
	public int shop_item_num = 0;
	public string type = string.Empty;
	public RQShopBuyShopItem() : base() { }
}


/// <summary>
/// RQ Shop Update List Class
/// </summary>
public class RQShopUpdateList : RQBase {
	public string type = string.Empty;
	public RQShopUpdateList() : base() { }
}

/// <summary>
/// RQ Mission Get Incentive Class
/// </summary>
public class RQMissionGetIncentive : RQBase {
	/// <summary>
	/// Several mission ids are sent together as one string.
	/// </summary>
	public string mission_ids = string.Empty;
	public RQMissionGetIncentive() : base() { }
}

/// <summary>
/// RQ Unit Fealty Up Class
/// </summary>
public class RQUnitFealtyUp : RQBase {
	public string playerUnitIdArray = string.Empty;
	public RQUnitFealtyUp() : base() { }
}

/// <summary>
/// RQ Debug Unit Grant Class
/// </summary>
public class RQDebugUnitGrant : RQBase {
	public int unit_id = 0;
	public RQDebugUnitGrant() : base() { }
}


/// <summary>
/// RQ Rank Get List Class
/// </summary>
public class RQRankGetList : RQBase {
	public int type = 0;
	public int target_id = 0;
	public RQRankGetList() : base() { }
}

/// <summary>
/// RQ Present Get Present List Class
/// </summary>
public class RQPresentGetPresentList : RQBase {
	/// <summary>
	/// page, sort and filter all default to 0 when the caller leaves them unset.
	/// </summary>
	public int page = 0;
	public int sort = 0;
	public int filter = 0;
	public RQPresentGetPresentList() : base() { }
}

/// <summary>
/// RQ Present Receive Class
/// </summary>
public class RQPresentReceive : RQBase {
	/// <summary>
	/// Several present ids are sent as one string.
	/// </summary>
	public string present_id_array = string.Empty;
	public RQPresentReceive() : base() { }
}

/// <summary>
/// RQ Debug Present Grant Class
/// </summary>
public class RQDebugPresentGrant : RQBase {
	public int item_type = 0;
	public int item_id = 0;
	public int item_count = 0;
	public RQDebugPresentGrant() : base() { }
}

/// <summary>
/// RQ Quest Get Quest List Class
/// </summary>
public class RQQuestGetQuestList : RQBase {
	public string type = string.Empty;
	public RQQuestGetQuestList() : base() { }
}

/// <summary>
/// RQ Magic Stone Fund Open Dark Matter Bonus Class
/// </summary>
public class RQMagicStoneFundOpenDarkMatterBonus : RQBase {
	public int select_id = 0;
	public RQMagicStoneFundOpenDarkMatterBonus() : base() { }
}

/// <summary>
/// RQ Facility Get Facilities Class
/// </summary>
public class RQFacilityGetFacilities : RQBase {
	/// <summary>
	/// Several facility ids are sent as one string.
	/// </summary>
	public string facility_ids = string.Empty;
	public RQFacilityGetFacilities() : base() { }
}

/// <summary>
/// RQ Facility Get Facility Productions Class
/// </summary>
public class RQFacilityGetFacilityProductions : RQBase {
	public string facility_ids = string.Empty;
	public RQFacilityGetFacilityProductions() : base() { }
}

/// <summary>
/// RQ Unit Accept Proposal Class
/// </summary>
public class RQUnitAcceptProposal : RQBase {
	/// <summary>
	/// playerUnitId is camelCase while the neighbouring requests use snake_case. The name is the
	/// sent key, so it stays as written.
	/// </summary>
	public int playerUnitId = 0;
	public int pos = 0;
	public RQUnitAcceptProposal() : base() { }
}

/// <summary>
/// RQ Debug Update Player Facility Class
/// </summary>
public class RQDebugUpdatePlayerFacility : RQBase {
	public int hex_id = 0;
	public int facility_id = 0;
	public int facility_add_level = 0;
	public RQDebugUpdatePlayerFacility() : base() { }
}

/// <summary>
/// RQ Pvp Start Validate Class
/// </summary>
public class RQPvpStartValidate : RQBase {
	public int force = 0;
	public RQPvpStartValidate() : base() { }
}

/// <summary>
/// RQ Pvp Replay Class
/// </summary>
public class RQPvpReplay : RQBase {
	public int personal_record_id = 0;
	public RQPvpReplay() : base() { }
}

/// <summary>
/// RQ Pvp Rematch Class
/// </summary>
public class RQPvpRematch : RQBase {
	public int personal_record_id = 0;
	public RQPvpRematch() : base() { }
}

/// <summary>
/// RQ Chat Index Class
/// </summary>
public class RQChatIndex : RQBase {
	public int room_id = 0;
	public int target_player_id = 0;
	public RQChatIndex() : base() { }
}

/// <summary>
/// RQ Gacha Receive Reward Class
/// </summary>
public class RQGachaReceiveReward : RQBase {
	public int gacha_id = 0;
	public int mission_id = 0;
	public RQGachaReceiveReward() : base() { }
}

/// <summary>
/// RQ Gacha Get Ranking Class
/// </summary>
public class RQGachaGetRanking : RQBase {
	public int gacha_id = 0;
	public RQGachaGetRanking() : base() { }
}

/// <summary>
/// RQ Debug Unit Fealty Up Class
/// </summary>
public class RQDebugUnitFealtyUp : RQBase {
	public int player_unit_id = 0;
	public int add_point = 0;
	public RQDebugUnitFealtyUp() : base() { }
}

/// <summary>
/// RQ Unit Open Class
/// </summary>
public class RQUnitOpen : RQBase {
	public int item_id = 0;
	public RQUnitOpen() : base() { }
}

/// <summary>
/// RQ Quest Get Sweep List Class
/// </summary>
public class RQQuestGetSweepList : RQBase {
	public string type = string.Empty;
	public RQQuestGetSweepList() : base() { }

}

/// <summary>
/// RQ Quest Sweep Result Class
/// </summary>
public class RQQuestSweepResult : RQBase {
	public int quest_id = 0;
	public int deck_type = 0;
	/// <summary>
	/// sweep_count defaults to 0 when the caller does not set it.
	/// </summary>
	public int sweep_count = 0;
	public RQQuestSweepResult() : base() { }

}

/// <summary>
/// RQ Gacha Get Provision Class
/// </summary>
public class RQGachaGetProvision : RQBase {
	public int gacha_id = 0;
	public RQGachaGetProvision() : base(){ }

}

/// <summary>
/// RQ Player Use Item Box Class
/// </summary>
public class RQPlayerUseItemBox : RQBase {
	public int box_item_id = 0;
	public int use_count = 0;
	/// <summary>
	/// add_item_id defaults to 0 when unset.
	/// </summary>
	public int add_item_id = 0;
	public RQPlayerUseItemBox() : base() { }
}

/// <summary>
/// RQ Pv P Start Reserve Class
/// </summary>
public class RQPvPStartReserve : RQBase {
	public int target_player_id = 0;
	/// <summary>
	/// Both target fields default to 0 when unset.
	/// </summary>
	public int target_player_type = 0;

	public RQPvPStartReserve () : base () { }
}

/// <summary>
/// RQ Player Update Recommend Unit Class
/// </summary>
public class RQPlayerUpdateRecommendUnit : RQBase {
	public int player_unit_id = 0;
	public RQPlayerUpdateRecommendUnit () : base () { }
}

/// <summary>
/// RQ Unit Set Equipments Class
/// </summary>
public class RQUnitSetEquipments : RQBase {
	public int player_unit_id = 0;
	/// <summary>
	/// Several equipment ids go as one string, unlike the single int id in RQUnitSetEquipment.
	/// </summary>
	public string player_equipment_ids = string.Empty;
	public RQUnitSetEquipments () : base () { }
}

/// <summary>
/// RQ Unit Detach Equipments Class
/// </summary>
public class RQUnitDetachEquipments : RQBase {
	public int player_unit_id = 0;
	/// <summary>
	/// Several equipment ids go as one string, unlike the single int id in RQUnitDetachEquipment.
	/// </summary>
	public string player_equipment_ids = string.Empty;
	public RQUnitDetachEquipments () : base () { }
}
