/*
 * Declares the typed envelopes that server responses are read into. Each endpoint gets a pair: an
 * api-prefixed class with one public field named result, and an RD-prefixed class that derives
 * from ResponseDefault<T> with T fixed to that endpoint's payload type, such as Quest_QuestStart
 * for the quest start call. A response is deserialized into the api class, its result member is
 * filled as the RD subclass, and the caller reads the payload through whatever ResponseDefault<T>
 * exposes. None of these classes adds members or logic of its own, so behavior for each endpoint
 * lives in ResponseDefault<T> and in the payload types.
 */
using System;

/// <summary>
/// System.Serializable marks the class for serializers that require the attribute before they will
/// read or write its public fields. The RD classes carry it because each one is the declared type
/// of another class's field.
/// </summary>
[System.Serializable]
public class RDUnionServantAgree : ResponseDefault<Union_ServantAgree> { }

/// <summary>
/// Envelope for the servant-cancel response. Serializers that match members by name fill result
/// from a key spelled exactly result. Renaming the field stops the response from being read, even
/// though the code still compiles.
/// </summary>
public class apiUnionServantCancel
{
    /// <summary>
    /// The field has no initializer, so a newly constructed envelope holds null here until a
    /// serializer or a caller assigns it. Read it only after a deserialize call has populated it.
    /// </summary>
    public RDUnionServantCancel result;
}

[System.Serializable]
public class RDUnionServantCancel : ResponseDefault<Union_ServantCancel> { }

[System.Serializable]
public class apiUnitGetPlayerUnitObjects
{
    /// <summary>
    /// For a body shaped as an object with a result key, the inner object becomes an
    /// RDUnitGetPlayerUnitObjects. Its keys are then matched against the members that
    /// ResponseDefault&lt;Unit_GetPlayerUnitObjects&gt; declares.
    /// </summary>
    public RDUnitGetPlayerUnitObjects result;
}

[System.Serializable]
public class RDUnitGetPlayerUnitObjects : ResponseDefault<Unit_GetPlayerUnitObjects> { }

[System.Serializable]
public class apiUnitGetPlayerDeckObjects
{
    public RDUnitGetPlayerDeckObjects result;
}

[System.Serializable]
public class RDUnitGetPlayerDeckObjects : ResponseDefault<Unit_GetPlayerDeckObjects> { }

[System.Serializable]
public class apiUnitGetPlayerDeck
{
    public RDUnitGetPlayerDeck result;
}

[System.Serializable]
public class RDUnitGetPlayerDeck : ResponseDefault<Unit_GetPlayerDeck> { }

[System.Serializable]
public class apiDeckUpdatePlayerDeck
{
    public RDDeckUpdatePlayerDeck result;
}

[System.Serializable]
public class RDDeckUpdatePlayerDeck : ResponseDefault<Deck_UpdatePlayerDeck> { }

[System.Serializable]
public class apiUserGetPlayerList
{
    public RDUserGetPlayerList result;
}

[System.Serializable]
public class RDUserGetPlayerList : ResponseDefault<User_GetPlayerList> { }

[System.Serializable]
public class apiUnionMyFamilyList
{
    public RDUnionMyFamilyList result;
}

[System.Serializable]
public class RDUnionMyFamilyList : ResponseDefault<Union_MyFamilyList> { }

[System.Serializable]
public class apiQuestStart
{
    public RDQuestStart result;
}

[System.Serializable]
public class RDQuestStart : ResponseDefault<Quest_QuestStart> { }

[System.Serializable]
public class apiQuestResult
{
    public RDQuestResult result;
}

[System.Serializable]
public class RDQuestResult : ResponseDefault<Quest_QuestResult> { }

[System.Serializable]
public class apiUnionGetData
{
    public RDUnionGetData result;
}

[System.Serializable]
public class RDUnionGetData : ResponseDefault<Union_GetData> { }

[System.Serializable]
public class apiDebugItemGrant
{
    public RDDebugItemGrant result;
}

[System.Serializable]
public class RDDebugItemGrant : ResponseDefault<Debug_ItemGrant> { }

[System.Serializable]
public class apiPlayerGetItemList
{
    public RDPlayerGetItemList result;
}

[System.Serializable]
public class RDPlayerGetItemList : ResponseDefault<Player_GetItemList> { }

[System.Serializable]
public class apiUnitUseExpItem
{
    public RDUnitUseExpItem result;
}

[System.Serializable]
public class RDUnitUseExpItem : ResponseDefault<Unit_UseExpItem> { }

[System.Serializable]
public class apiUnitSkillLvUp
{
    public RDUnitSkillLvUp result;
}

[System.Serializable]
public class RDUnitSkillLvUp : ResponseDefault<Unit_SkillLvUp> { }

[System.Serializable]
public class apiDebugUpdatePlayerLevel
{
    public RDDebugUpdatePlayerLevel result;
}

[System.Serializable]
public class RDDebugUpdatePlayerLevel : ResponseDefault<Debug_UpdatePlayerLevel> { }

[System.Serializable]
public class apiUnitGradeUp
{
    public RDUnitGradeUp result;
}

[System.Serializable]
public class RDUnitGradeUp : ResponseDefault<Unit_GradeUp> { }

[System.Serializable]
public class apiUnitPowerUp
{
    public RDUnitPowerUp result;
}

[System.Serializable]
public class RDUnitPowerUp : ResponseDefault<Unit_PowerUp> { }

[System.Serializable]
public class apiPlayerEquipmentList
{
    public RDPlayerEquipmentList result;
}

[System.Serializable]
public class RDPlayerEquipmentList : ResponseDefault<Player_EquipmentList> { }

[System.Serializable]
public class apiUnitGetPlayerUnitEquipList
{
    public RDUnitGetPlayerUnitEquipList result;
}

[System.Serializable]
public class RDUnitGetPlayerUnitEquipList : ResponseDefault<Unit_GetPlayerUnitEquipList> { }

[System.Serializable]
public class apiUnitSetEquipment
{
    public RDUnitSetEquipment result;
}

[System.Serializable]
public class RDUnitSetEquipment : ResponseDefault<Unit_SetEquipment> { }

[System.Serializable]
public class apiUnitDetachEquipment
{
    public RDUnitDetachEquipment result;
}

[System.Serializable]
public class RDUnitDetachEquipment : ResponseDefault<Unit_DetachEquipment> { }

[System.Serializable]
public class apiGachaGetGachaObjects
{
    public RDGachaGetGachaObjects result;
}

[System.Serializable]
public class RDGachaGetGachaObjects : ResponseDefault<Gacha_GetGachaObjects> { }

[System.Serializable]
public class apiGachaExecute
{
    public RDGachaExecute result;
}

[System.Serializable]
public class RDGachaExecute : ResponseDefault<Gacha_Execute> { }

[System.Serializable]
public class apiPlayerUseItem
{
    public RDPlayerUseItem result;
}

[System.Serializable]
public class RDPlayerUseItem : ResponseDefault<Player_UseItem> { }

[System.Serializable]
public class apiPlayerUseItemAP
{
    public RDPlayerUseItemAP result;
}

[System.Serializable]
public class RDPlayerUseItemAP : ResponseDefault<Player_UseItemAP> { }

[System.Serializable]
public class apiPvpGetTargetList
{
    public RDPvpGetTargetList result;
}

[System.Serializable]
public class RDPvpGetTargetList : ResponseDefault<Pvp_GetTargetList> { }

[System.Serializable]
public class apiPvpTop
{
    public RDPvpTop result;
}

[System.Serializable]
public class RDPvpTop : ResponseDefault<Pvp_Top> { }

[System.Serializable]
public class apiPlayerGetSelfObjects
{
    public RDPlayerGetSelfObjects result;
}

[System.Serializable]
public class RDPlayerGetSelfObjects : ResponseDefault<Player_GetSelfObjects> { }

[System.Serializable]
public class apiPlayerGetPlayerObjects
{
    public RDPlayerGetPlayerObjects result;
}

[System.Serializable]
public class RDPlayerGetPlayerObjects : ResponseDefault<Player_GetPlayerObjects> { }

[System.Serializable]
public class apiPvpUpdateTargetList
{
    public RDPvpUpdateTargetList result;
}

[System.Serializable]
public class RDPvpUpdateTargetList : ResponseDefault<Pvp_UpdateTargetList> { }

[System.Serializable]
public class apiPvpGetColosseoPersonalRecord
{
    public RDPvpGetColosseoPersonalRecord result;
}

[System.Serializable]
public class RDPvpGetColosseoPersonalRecord : ResponseDefault<Pvp_GetColosseoPersonalRecord> { }

[System.Serializable]
public class apiPvpColosseoResult
{
    public RDPvpColosseoResult result;
}

[System.Serializable]
public class RDPvpColosseoResult : ResponseDefault<Pvp_ColosseoResult> { }

[System.Serializable]
public class apiPvpAddColosseoPoint
{
    public RDPvpAddColosseoPoint result;
}

[System.Serializable]
public class RDPvpAddColosseoPoint : ResponseDefault<Pvp_AddColosseoPoint> { }

[System.Serializable]
public class apiShopGetShopListObjects
{
    public RDShopGetShopListObjects result;
}

[System.Serializable]
public class RDShopGetShopListObjects : ResponseDefault<Shop_GetShopListObjects> { }

[System.Serializable]
public class apiShopGetShopObjects
{
    public RDShopGetShopObjects result;
}

[System.Serializable]
public class RDShopGetShopObjects : ResponseDefault<Shop_GetShopObjects> { }

[System.Serializable]
public class apiShopBuyShopItem
{
    public RDShopBuyShopItem result;
}

[System.Serializable]
public class RDShopBuyShopItem : ResponseDefault<Shop_BuyShopItem> { }

[System.Serializable]
public class apiShopUpdateList
{
    public RDShopUpdateList result;
}

[System.Serializable]
public class RDShopUpdateList : ResponseDefault<Shop_UpdateList> { }

[System.Serializable]
public class apiMissionGetPlayerMissionList
{
    public RDMissionGetPlayerMissionList result;
}

[System.Serializable]
public class RDMissionGetPlayerMissionList : ResponseDefault<Mission_GetPlayerMissionList> { }

[System.Serializable]
public class apiMissionGetIncentive
{
    public RDMissionGetIncentive result;
}

[System.Serializable]
public class RDMissionGetIncentive : ResponseDefault<Mission_GetIncentive> { }

[System.Serializable]
public class apiVipTop
{
    public RDVipTop result;
}

[System.Serializable]
public class RDVipTop : ResponseDefault<Vip_Top> { }

[System.Serializable]
public class apiVipAddActionPoint
{
    public RDVipAddActionPoint result;
}

[System.Serializable]
public class RDVipAddActionPoint : ResponseDefault<Vip_AddActionPoint> { }

[System.Serializable]
public class apiUnitFealtyUp
{
    public RDUnitFealtyUp result;
}

[System.Serializable]
public class RDUnitFealtyUp : ResponseDefault<Unit_FealtyUp> { }

[System.Serializable]
public class apiRankGetList
{
    public RDRankGetList result;
}

[System.Serializable]
public class RDRankGetList : ResponseDefault<Rank_GetList> { }

[System.Serializable]
public class apiDebugUnitGrant
{
    public RDDebugUnitGrant result;
}

[System.Serializable]
public class RDDebugUnitGrant : ResponseDefault<Debug_UnitGrant> { }

[System.Serializable]
public class apiPresentGetPresentList
{
    public RDPresentGetPresentList result;
}

[System.Serializable]
public class RDPresentGetPresentList : ResponseDefault<Present_GetPresentList> { }

[System.Serializable]
public class apiPresentReceive
{
    public RDPresentReceive result;
}

[System.Serializable]
public class RDPresentReceive : ResponseDefault<Present_Receive> { }

[System.Serializable]
public class apiPvpGetRankingRewardList
{
    public RDPvpGetRankingRewardList result;
}

[System.Serializable]
public class RDPvpGetRankingRewardList : ResponseDefault<Pvp_GetRankingRewardList> { }

[System.Serializable]
public class apiMagicStoneFundMiningCampTop
{
    public RDMagicStoneFundMiningCampTop result;
}

[System.Serializable]
public class RDMagicStoneFundMiningCampTop : ResponseDefault<MagicStoneFund_MiningCampTop> { }

[System.Serializable]
public class apiMagicStoneFundAlchemyTop
{
    public RDMagicStoneFundAlchemyTop result;
}

[System.Serializable]
public class RDMagicStoneFundAlchemyTop : ResponseDefault<MagicStoneFund_AlchemyTop> { }

[System.Serializable]
public class apiQuestGetQuestList
{
    public RDQuestGetQuestList result;
}

[System.Serializable]
public class RDQuestGetQuestList : ResponseDefault<Quest_GetQuestList> { }

[System.Serializable]
public class apiMagicStoneFundLevelBonusTop
{
    public RDMagicStoneFundLevelBonusTop result;
}

[System.Serializable]
public class RDMagicStoneFundLevelBonusTop : ResponseDefault<MagicStoneFund_LevelBonusTop> { }

[System.Serializable]
public class apiMagicStoneFundOpenLevelBonus
{
    public RDMagicStoneFundOpenLevelBonus result;
}

[System.Serializable]
public class RDMagicStoneFundOpenLevelBonus : ResponseDefault<MagicStoneFund_OpenLevelBonus> { }

[System.Serializable]
public class apiMagicStoneFundDarkMatterTop
{
    public RDMagicStoneFundDarkMatterTop result;
}

[System.Serializable]
public class RDMagicStoneFundDarkMatterTop : ResponseDefault<MagicStoneFund_DarkMatterTop> { }

[System.Serializable]
public class apiMagicStoneFundOpenDarkMatterBonus
{
    public RDMagicStoneFundOpenDarkMatterBonus result;
}

[System.Serializable]
public class RDMagicStoneFundOpenDarkMatterBonus : ResponseDefault<MagicStoneFund_OpenDarkMatterBonus> { }

[System.Serializable]
public class apiMagicStoneFundAlchemyMake
{
    public RDMagicStoneFundAlchemyMake result;
}

[System.Serializable]
public class RDMagicStoneFundAlchemyMake : ResponseDefault<MagicStoneFund_AlchemyMake> { }

[System.Serializable]
public class apiFacilityGetFacilities
{
    public RDFacilityGetFacilities result;
}

[System.Serializable]
public class RDFacilityGetFacilities : ResponseDefault<Facility_GetFacilities> { }

[System.Serializable]
public class apiFacilityGetFacilityProductions
{
    public RDFacilityGetFacilityProductions result;
}

[System.Serializable]
public class RDFacilityGetFacilityProductions : ResponseDefault<Facility_GetFacilityProductions> { }

[System.Serializable]
public class apiUnitAcceptProposal
{
    public RDUnitAcceptProposal result;
}

[System.Serializable]
public class RDUnitAcceptProposal : ResponseDefault<Unit_AcceptProposal> { }

[System.Serializable]
public class apiDebugUpdatePlayerFacility
{
    public RDDebugUpdatePlayerFacility result;
}

[System.Serializable]
public class RDDebugUpdatePlayerFacility : ResponseDefault<Debug_UpdatePlayerFacility> { }

[System.Serializable]
public class apiPvpStartValidate
{
    public RDPvpStartValidate result;
}

[System.Serializable]
public class RDPvpStartValidate : ResponseDefault<Pvp_StartValidate> { }

[System.Serializable]
public class apiPvpReplay
{
    public RDPvpReplay result;
}

[System.Serializable]
public class RDPvpReplay : ResponseDefault<Pvp_Replay> { }

[System.Serializable]
public class apiPvpRematch
{
    public RDPvpRematch result;
}

[System.Serializable]
public class RDPvpRematch : ResponseDefault<Pvp_Rematch> { }

[System.Serializable]
public class apiChatIndex
{
    public RDChatIndex result;
}

[System.Serializable]
public class RDChatIndex : ResponseDefault<Chat_Index> { }

[System.Serializable]
public class apiChatWrite
{
    public RDChatWrite result;
}

[System.Serializable]
public class RDChatWrite : ResponseDefault<Chat_Write> { }

[System.Serializable]
public class apiDebugGetFolderName
{
    public RDDebugGetFolderName result;
}

[System.Serializable]
public class RDDebugGetFolderName : ResponseDefault<Debug_GetFolderName> { }

[System.Serializable]
public class apiPlayerAddGameCoin
{
    public RDPlayerAddGameCoin result;
}

[System.Serializable]
public class RDPlayerAddGameCoin : ResponseDefault<Player_AddGameCoin> { }

[System.Serializable]
public class apiGachaGetRanking
{
    public RDGachaGetRanking result;
}

[System.Serializable]
public class RDGachaGetRanking : ResponseDefault<Gacha_GetRanking> { }

[System.Serializable]
public class apiGachaReceiveReward
{
    public RDGachaReceiveReward result;
}

[System.Serializable]
public class RDGachaReceiveReward : ResponseDefault<Gacha_ReceiveReward> { }

[System.Serializable]
public class apiDebugUnitFealtyUp
{
    public RDDebugUnitFealtyUp result;
}

[System.Serializable]
public class RDDebugUnitFealtyUp : ResponseDefault<Debug_UnitFealtyUp> { }

[System.Serializable]
public class apiPlayerGetProfile
{
    public RDPlayerGetProfile result;
}

[System.Serializable]
public class RDPlayerGetProfile : ResponseDefault<Player_GetProfile> { }

[System.Serializable]
public class apiUnitOpen
{
    public RDUnitOpen result;
}

[System.Serializable]
public class RDUnitOpen : ResponseDefault<Unit_Open> { }

[System.Serializable]
public class apiQuestGetSweepList
{
    public RDQuestGetSweepList result;
}

[System.Serializable]
public class RDQuestGetSweepList : ResponseDefault<Quest_GetSweepList> { }

[System.Serializable]
public class apiQuestSweepResult
{
    public RDQuestSweepResult result;
}

[System.Serializable]
public class RDQuestSweepResult : ResponseDefault<Quest_SweepResult> { }

[System.Serializable]
public class apiGachaGetProvision
{
    public RDGachaGetProvision result;
}

[System.Serializable]
public class RDGachaGetProvision : ResponseDefault<Gacha_GetProvision> { }

[System.Serializable]
public class apiPlayerUseItemBox
{
    public RDPlayerUseItemBox result;
}

[System.Serializable]
public class RDPlayerUseItemBox : ResponseDefault<Player_UseItemBox> { }

[System.Serializable]
public class apiTutorialGetData
{
    public RDTutorialGetData result;
}

[System.Serializable]
public class RDTutorialGetData : ResponseDefault<Tutorial_GetData> { }

[System.Serializable]
public class apiTutorialGetData_QuestFirstScenario
{
    public RDTutorialGetData_QuestFirstScenario result;
}

[System.Serializable]
public class RDTutorialGetData_QuestFirstScenario : ResponseDefault<TutorialGetData_QuestFirstScenario> { }

[System.Serializable]
public class apiTutorialGetData_QuestSecondScenario
{
    public RDTutorialGetData_QuestSecondScenario result;
}

[System.Serializable]
public class RDTutorialGetData_QuestSecondScenario : ResponseDefault<TutorialGetData_QuestSecondScenario> { }

[System.Serializable]
public class apiTutorialGetData_Fragment_detail
{
    public RDTutorialGetData_Fragment_detail result;
}

[System.Serializable]
public class RDTutorialGetData_Fragment_detail : ResponseDefault<TutorialGetData_Fragment_detail> { }

[System.Serializable]
public class apiTutorialGetData_GachaScenario
{
    public RDTutorialGetData_GachaScenario result;
}

[System.Serializable]
public class RDTutorialGetData_GachaScenario : ResponseDefault<TutorialGetData_GachaScenario> { }

[System.Serializable]
public class apiTutorialSetData
{
    public RDTutorialSetData result;
}

[System.Serializable]
public class RDTutorialSetData : ResponseDefault<Tutorial_SetData> { }

[System.Serializable]
public class apiTutorialSetData_FacilityCreate
{
    public RDTutorialSetData_FacilityCreate result;
}

[System.Serializable]
public class RDTutorialSetData_FacilityCreate : ResponseDefault<TutorialSetData_FacilityCreate> { }

[System.Serializable]
public class apiTutorialSetData_QuestFirstVictory
{
    public RDTutorialSetData_QuestFirstVictory result;
}

[System.Serializable]
public class RDTutorialSetData_QuestFirstVictory : ResponseDefault<TutorialSetData_QuestFirstVictory> { }

[System.Serializable]
public class apiTutorialSetData_GachaExecute
{
    public RDTutorialSetData_GachaExecute result;
}

[System.Serializable]
public class RDTutorialSetData_GachaExecute : ResponseDefault<TutorialSetData_GachaExecute> { }

[System.Serializable]
public class apiPvPStartReserve
{
    public RDPvPStartReserve result;
}

[System.Serializable]
public class RDPvPStartReserve : ResponseDefault<PvPStart_Reserve> { }

[System.Serializable]
public class apiPlayerUpdateRecommendUnit
{
    public RDPlayerUpdateRecommendUnit result;
}

/// <summary>
/// The payload type PlayerUpdateRecommendUnit has no underscore between area and action, unlike
/// Player_ payloads such as Player_GetProfile. The name, update comment, config and drop-mute
/// payloads below follow the same pattern.
/// </summary>
[System.Serializable]
public class RDPlayerUpdateRecommendUnit : ResponseDefault<PlayerUpdateRecommendUnit> { }

[System.Serializable]
public class apiPlayerUpdateName
{
    public RDPlayerUpdateName result;
}

[System.Serializable]
public class RDPlayerUpdateName : ResponseDefault<PlayerUpdateName> { }

[System.Serializable]
public class apiPlayerUpdateComment
{
    public RDPlayerUpdateComment result;
}

[System.Serializable]
public class RDPlayerUpdateComment : ResponseDefault<PlayerUpdateComment> { }

[System.Serializable]
public class apiPlayerGetConfigData
{
    public RDPlayerGetConfigData result;
}

[System.Serializable]
public class RDPlayerGetConfigData : ResponseDefault<PlayerGetConfigData> { }

[System.Serializable]
public class apiPlayerDropMute
{
    public RDPlayerDropMute result;
}

[System.Serializable]
public class RDPlayerDropMute : ResponseDefault<PlayerDropMute> { }

[System.Serializable]
public class apiPvPPlayerLatestReplay
{
    public RDPvPPlayerLatestReplay result;
}

[System.Serializable]
public class RDPvPPlayerLatestReplay : ResponseDefault<PvP_PlayerLatestReplay> { }

[System.Serializable]
public class apiPlayerGetGuestProfile
{
    public RDPlayerGetGuestProfile result;
}
