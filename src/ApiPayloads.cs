/*
 * Each class is the shape of one reply body, with public fields named after the reply's JSON keys,
 * so renaming a field changes which key it reads. A reply reaches these classes through
 * DkWebJSON.Parse: the api* envelope's result is an RD* class that closes ResponseDefault over one
 * of them, as RDLogin does over Login. Calls whose replies have one shape share a data type, such
 * as GachaResult or AddItemResult. Each nested Data class belongs to its outer class, so the
 * several classes of that name are separate types. A key the reply leaves out keeps the field's C#
 * default: null, 0 or false.
 */
using System;
using System.Collections.Generic;

// Protocol payloads: the body (T of ResponseDefault<T>) of each reply, read by LitJson by field
// name. Most carry the reply's data in "data"; a payload whose reply nobody reads has no fields.

// ---------------------------------------------------------------- boot / home / login

[Serializable]
public class Boot_AllDownload { }

[Serializable]
public class Boot_Version
{
    public judgeVersion data;
}

[Serializable]
public class Home_Badge
{
    /// <summary>
    /// This is Home_Badge.Data and no other payload's Data; each flag stays false unless the reply
    /// carries it as true.
    /// </summary>
    public Data data;

    [Serializable]
    public class Data
    {
        public bool alchemyBadge;
        public bool auctionGachaBadge;
        public bool colosseoBadge;
        public bool darkMatterBadge;
        public bool eventQuestBadge;
        public bool gachaBadge;
        public bool magicStoneFundMinigBadge;
        public bool missionBadge;
        public bool presentBadge;
    }
}

/// <summary>
/// home/index: read whole by MyPageDataProcess.SetHomeIndexData.
/// </summary>
[Serializable]
public class Home_Index
{
    /// <summary>
    /// The five keys sit at the top of the body with no data wrapper, each read into its own field.
    /// </summary>
    public PlayerManage player_manage_data;
    public PlayerData player_data;
    public List<Proposal> proposals;
    public List<PlayerFacility> player_facilities;
    public List<PlayerUnit> inspection_units;
}

/// <summary>
/// login: the account (AccountManager.SetLoginData) and the hash/sign pair that the next login
/// sends (RQLoginDefault).
/// </summary>
[Serializable]
public class Login
{
    /// <summary>
    /// Login, Server_Select and Home_Index all carry player_manage_data as a PlayerManage, so these
    /// three calls deliver the account in one shape.
    /// </summary>
    public PlayerManage player_manage_data;
    public List<ServerManage> server_manage_data;
    public PlayerAuth player_auth;
}

[Serializable]
public class Server_Index
{
    /// <summary>
    /// The server list is null when the reply has no data key, and empty when the key holds [].
    /// </summary>
    public List<ServerListData> data;
}

/// <summary>
/// server/select: the account on the chosen server and its player (AccountManager.SetAllMyPageData).
/// </summary>
[Serializable]
public class Server_Select
{
    public PlayerManage player_manage_data;
    public PlayerData player_data;
}

[Serializable]
public class Privacy_PolicyView
{
    /// <summary>
    /// Here data is read as a plain string, not as an object.
    /// </summary>
    public string data;
}

[Serializable]
public class Inquiry_Send { }

// ---------------------------------------------------------------- chat

[Serializable]
public class Chat_Index
{
    public List<MessageList> data;
}

[Serializable]
public class Chat_Write
{
    /// <summary>
    /// A single MessageList, the same type that Chat_Index returns as a list.
    /// </summary>
    public MessageList data;
}

// ---------------------------------------------------------------- data hand-over / SNS

[Serializable]
public class Data_Code
{
    public string data;
}

[Serializable]
public class Data_Confirm
{
    public BasicInfo data;
}

[Serializable]
public class Data_Connect
{
    /// <summary>
    /// The same PlayerAuth type that Login carries, under the same key player_auth rather than
    /// data.
    /// </summary>
    public PlayerAuth player_auth;
}

[Serializable]
public class Data_Link { }

[Serializable]
public class Data_LoginSNS { }

[Serializable]
public class DataCallback_Facebook { }

[Serializable]
public class DataCallback_Twitter { }

[Serializable]
public class DataLogin_Twitter { }

// ---------------------------------------------------------------- debug

[Serializable]
public class Debug_GetFolderName
{
    public List<ServerUrl> data;
}

[Serializable]
public class Debug_ItemGrant { }

[Serializable]
public class Debug_UnitFealtyUp { }

[Serializable]
public class Debug_UnitGrant { }

[Serializable]
public class Debug_UpdatePlayerFacility
{
    /// <summary>
    /// The key is playerFacility rather than data, so this field name must match the reply's key.
    /// </summary>
    public PlayerFacility playerFacility;
}

[Serializable]
public class Debug_UpdatePlayerLevel { }

// ---------------------------------------------------------------- deck / unit

[Serializable]
public class Deck_UpdatePlayerDeck
{
    public PlayerDeck data;
}

[Serializable]
public class Unit_AcceptProposal
{
    public Unit_AcceptProposalData data;
}

[Serializable]
public class Unit_ConvertFragment { }

[Serializable]
public class Unit_DetachEquipment
{
    public PlayerDetachEquipment data;
}

[Serializable]
public class UnitDetachEquipments
{
    /// <summary>
    /// The list form of Unit_DetachEquipment's data, with one PlayerDetachEquipment per entry.
    /// </summary>
    public List<PlayerDetachEquipment> data;
}

[Serializable]
public class Unit_FealtyUp
{
    public List<FealtyUp> data;
}

[Serializable]
public class Unit_GetPlayerDeck
{
    public List<PlayerDeck> data;
}

[Serializable]
public class Unit_GetPlayerDeckObjects { }

[Serializable]
public class Unit_GetPlayerUnitEquipList
{
    public PlayerUnitEquipList data;
}

[Serializable]
public class Unit_GetPlayerUnitObjects
{
    public List<PlayerUnit> data;
}

[Serializable]
public class Unit_GetUnitMasters { }

[Serializable]
public class Unit_GradeUp
{
    public UseGradeUpData data;
}

[Serializable]
public class Unit_Open { }

[Serializable]
public class Unit_PowerUp
{
    public UsePowerUpData data;
}

[Serializable]
public class Unit_SetEquipment
{
    public PlayerSetEquipment data;
}

[Serializable]
public class UnitSetEquipments
{
    /// <summary>
    /// The list form of Unit_SetEquipment's data, with one PlayerSetEquipment per entry.
    /// </summary>
    public List<PlayerSetEquipment> data;
}

[Serializable]
public class Unit_SkillLvUp
{
    public UseSkillUpData data;
}

[Serializable]
public class Unit_UpdateTotalPower { }

[Serializable]
public class Unit_UseExpItem
{
    public UseExpItemData data;
}

// ---------------------------------------------------------------- facility / alchemy

[Serializable]
public class Facility_GetFacilities
{
    public List<PlayerFacility> data;
}

[Serializable]
public class Facility_GetFacilityProductions
{
    public Data data;

    [Serializable]
    public class Data
    {
        /// <summary>
        /// The list is wrapped twice: it sits at data.got_facility_productions, not directly in
        /// data.
        /// </summary>
        public List<GotFacilityProductions> got_facility_productions;
    }
}

[Serializable]
public class MagicStoneFund_AlchemyMake
{
    /// <summary>
    /// Shares AddItemResult with MagicStoneFund_OpenDarkMatterBonus, so both replies put their one
    /// item at data.addItemData.
    /// </summary>
    public AddItemResult data;
}

/// <summary>
/// Reply data of the two alchemy actions that hand out one item.
/// </summary>
[Serializable]
public class AddItemResult
{
    /// <summary>
    /// A single UseItem, not a list like the data of Player_UseItem.
    /// </summary>
    public UseItem addItemData;
}

[Serializable]
public class MagicStoneFund_AlchemyTop
{
    /// <summary>
    /// The started_at and finished_at fields of MSFundAlchemyTop start as empty strings, so they
    /// are not null when the reply leaves them out.
    /// </summary>
    public MSFundAlchemyTop data;
}

[Serializable]
public class MagicStoneFund_DarkMatterTop
{
    public DarkMatterTop data;
}

[Serializable]
public class MagicStoneFund_LevelBonusTop
{
    public MSFundLevelBounsTop data;
}

[Serializable]
public class MagicStoneFund_MiningCampTop
{
    public MiningCampTopData data;
}

[Serializable]
public class MagicStoneFund_OpenDarkMatterBonus
{
    public AddItemResult data;
}

[Serializable]
public class MagicStoneFund_OpenLevelBonus { }

// ---------------------------------------------------------------- gacha

[Serializable]
public class Gacha_Execute
{
    /// <summary>
    /// GachaResult is the data of Gacha_Execute, Gacha_GetProvision, Gacha_ReceiveReward,
    /// Mission_GetIncentive and TutorialSetData_GachaExecute, so a change to it reaches all five.
    /// </summary>
    public GachaResult data;
}

[Serializable]
public class Gacha_GetGachaObjects
{
    public List<GachaData> data;
}

[Serializable]
public class Gacha_GetProvision
{
    public GachaResult data;
}

[Serializable]
public class Gacha_GetRanking { }

[Serializable]
public class Gacha_ReceiveReward
{
    public GachaResult data;
}

// ---------------------------------------------------------------- mission / present / rank

[Serializable]
public class Mission_GetIncentive
{
    public GachaResult data;
}

[Serializable]
public class Mission_GetPlayerMissionList
{
    public List<PlayerMissionData> data;
}

[Serializable]
public class Present_GetPresentList
{
    public List<PlayerPresent> data;
}

[Serializable]
public class Present_Receive
{
    public List<PresentReceiveItem> data;
}

[Serializable]
public class Rank_GetList
{
    public RankGetListData data;
}

// ---------------------------------------------------------------- player

[Serializable]
public class Player_AddGameCoin { }

[Serializable]
public class Player_EquipmentList
{
    public List<PlayerEquipment> data;
}

[Serializable]
public class Player_GetGuestProfile
{
    public GuestPlayerProfile data;
}

[Serializable]
public class Player_GetItemList
{
    public List<PlayerItem> data;
}

[Serializable]
public class Player_GetPlayerObjects
{
    public List<PlayerData> data;
}

[Serializable]
public class Player_GetProfile
{
    public PlayerProfile data;
}

[Serializable]
public class Player_GetPurchaseInfo
{
    public Data data;

    [Serializable]
    public class Data
    {
        /// <summary>
        /// Each of the four counts reads 0 when the reply leaves its key out.
        /// </summary>
        public int add_num;
        public int added_count;
        public int max_add_count;
        public int use_num;
    }
}

[Serializable]
public class Player_GetSelfObjects { }

[Serializable]
public class Player_UpdateBirthday { }

[Serializable]
public class Player_UseItem
{
    /// <summary>
    /// Player_UseItem and Player_UseItemBox both carry a list of UseItem, the type that
    /// AddItemResult holds one of.
    /// </summary>
    public List<UseItem> data;
}

[Serializable]
public class Player_UseItemAP { }

[Serializable]
public class Player_UseItemBox
{
    public List<UseItem> data;
}

[Serializable]
public class PlayerDropMute { }

[Serializable]
public class PlayerGetConfigData
{
    public Data data;

    [Serializable]
    public class Data
    {
        /// <summary>
        /// A null list means the reply had no mute key, and an empty list means the key held [].
        /// </summary>
        public List<Mute> mute;

        [Serializable]
        public class Mute
        {
            public int id;
            public int level;
            /// <summary>
            /// Starts as an empty string so that name is not null when a mute entry leaves it out.
            /// </summary>
            public string name = string.Empty;
        }
    }
}

[Serializable]
public class PlayerUpdateComment { }

[Serializable]
public class PlayerUpdateName { }

[Serializable]
public class PlayerUpdateRecommendUnit { }

// ---------------------------------------------------------------- purchase / shop / vip

[Serializable]
public class Purchase_AgeLimit { }

[Serializable]
public class Purchase_AppleComplete { }

[Serializable]
public class Purchase_GoogleComplete { }

[Serializable]
public class Shop_BuyShopItem
{
    public BuyShopItem data;
}

[Serializable]
public class Shop_GetShopListObjects
{
    public List<MasterShopType> data;
}

[Serializable]
public class Shop_GetShopObjects
{
    /// <summary>
    /// Shop_GetShopObjects and Shop_UpdateList share MasterShopList, so both replies are read the
    /// same way.
    /// </summary>
    public MasterShopList data;
}

[Serializable]
public class Shop_UpdateList
{
    public MasterShopList data;
}

[Serializable]
public class SpecialShop_BuyShopItem
{
    public List<PurchaseList> data;
}

[Serializable]
public class SpecialShop_GetShopListObjects
{
    public List<MasterShopType> data;
}

[Serializable]
public class SpecialShop_GetShopObjects
{
    /// <summary>
    /// A list of this class's own nested ShopData, not the MasterShopList that Shop_GetShopObjects
    /// reads.
    /// </summary>
    public List<ShopData> data;

    [Serializable]
    public class ShopData
    {
        public int id;
        public int buy_count;
        public int buyable_number;
    }
}

[Serializable]
public class Vip_AddActionPoint { }

[Serializable]
public class Vip_Top
{
    public Data data;

    [Serializable]
    public class Data
    {
        /// <summary>
        /// The two keys differ in style, playerData and next_vip_data; each field is spelled as the
        /// reply spells its key.
        /// </summary>
        public PlayerData playerData;
        public NextVipData next_vip_data;
    }
}

// ---------------------------------------------------------------- pvp

[Serializable]
public class PvPStart_Reserve { }

[Serializable]
public class PvP_PlayerLatestReplay
{
    /// <summary>
    /// ColosseoReplay is the data of both PvP_PlayerLatestReplay and Pvp_Replay.
    /// </summary>
    public ColosseoReplay data;
}

[Serializable]
public class Pvp_AddColosseoPoint
{
    public ColosseoPoint data;
}

[Serializable]
public class Pvp_ColosseoResult
{
    public ColosseoResult data;
}

[Serializable]
public class Pvp_GetColosseoPersonalRecord
{
    public List<ColosseoPersonalRecord> data;
}

[Serializable]
public class Pvp_GetRankingRewardList
{
    public RankingRewardList data;
}

[Serializable]
public class Pvp_GetTargetList
{
    public PvpGetTargetList data;
}

[Serializable]
public class Pvp_Rematch
{
    public PvpRematchData data;
}

[Serializable]
public class Pvp_Replay
{
    public ColosseoReplay data;
}

[Serializable]
public class Pvp_StartValidate { }

[Serializable]
public class Pvp_Top
{
    public PvpTopData data;
}

[Serializable]
public class Pvp_UpdateTargetList
{
    public PvpUpdateTargetList data;
}

// ---------------------------------------------------------------- quest

[Serializable]
public class Quest_GetQuestList
{
    public List<PlayerQuest> data;
}

[Serializable]
public class Quest_GetSweepList
{
    /// <summary>
    /// Three top-level keys: the sweep list under data, with playerData and playerQuest beside it
    /// rather than inside it.
    /// </summary>
    public List<PlayerQuestSweep> data;
    public PlayerData playerData;
    public PlayerQuest playerQuest;
}

[Serializable]
public class Quest_QuestResult
{
    public QuestResultData data;
}

[Serializable]
public class Quest_QuestStart
{
    public QuestStartData data;
}

[Serializable]
public class Quest_RecoveryLimitCount
{
    public QuestRecoveryLimitCountData data;
}

[Serializable]
public class Quest_SweepResult { }

// ---------------------------------------------------------------- tutorial

/// <summary>
/// The player after the step, its tutorial_status the phase the server has saved.
/// </summary>
[Serializable]
public class Tutorial_GetData
{
    /// <summary>
    /// The key is player_data, not data, the same as in Home_Index and Server_Select.
    /// </summary>
    public PlayerData player_data;
}

[Serializable]
public class Tutorial_SetData { }

[Serializable]
public class TutorialGetData_Fragment_detail { }

/// <summary>
/// The tutorial's gacha menu (TutorialDataProcess.GachaDataList).
/// </summary>
[Serializable]
public class TutorialGetData_GachaScenario
{
    /// <summary>
    /// Has the same List&lt;GachaData&gt; shape as Gacha_GetGachaObjects.
    /// </summary>
    public List<GachaData> data;
}

[Serializable]
public class TutorialGetData_QuestFirstScenario { }

[Serializable]
public class TutorialGetData_QuestSecondScenario { }

[Serializable]
public class TutorialSetData_FacilityCreate { }

/// <summary>
/// The tutorial draw: the result shown by GachaProgressScreen and the unit drawn
/// (TutorialDataProcess.SetTutorialGachaUnit).
/// </summary>
[Serializable]
public class TutorialSetData_GachaExecute
{
    public GachaResult data;
    /// <summary>
    /// player_unit sits beside data at the top of the body, not inside the GachaResult.
    /// </summary>
    public PlayerUnit player_unit;
}

[Serializable]
public class TutorialSetData_QuestFirstVictory
{
    /// <summary>
    /// Shares QuestResultData with Quest_QuestResult.
    /// </summary>
    public QuestResultData data;
}

// ---------------------------------------------------------------- union / user

[Serializable]
public class Union_Create
{
    /// <summary>
    /// Union_Create and Union_GetData both read a UnionData, so creating a union replies in the
    /// same shape as fetching one.
    /// </summary>
    public UnionData data;
}

[Serializable]
public class Union_GetData
{
    public UnionData data;
}

[Serializable]
public class Union_MyFamilyList
{
    public UnionFamily data;
}

[Serializable]
public class Union_OfficerAgree { }

[Serializable]
public class Union_OfficerCancel { }

[Serializable]
public class Union_OfficerRequest { }

[Serializable]
public class Union_OfficerRequestList
{
    public List<OfficerRequestData> data;
}

[Serializable]
public class Union_ServantAgree { }

[Serializable]
public class Union_ServantCancel { }

[Serializable]
public class Union_ServantRequest { }

[Serializable]
public class Union_ServantRequestList
{
    public List<ServantRequestData> data;
}

[Serializable]
public class User_GetPlayerList { }
