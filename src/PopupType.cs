/*
 * Pairs each popup kind with a prefab resource path through a Path attribute on its member; every
 * member except None carries one, and all paths sit under UI/Prefab/. Members take implicit
 * ordinal values starting at None = 0, so adding or removing a member in the middle shifts the
 * integer value of every member after it. Appending new kinds at the end keeps the values of
 * earlier members stable.
 */
using UnityEngine;


public enum PopupType
{
	/// <summary>
	/// None has no Path attribute and is value 0, which is also what an unassigned PopupType field
	/// holds.
	/// </summary>
	None,
	
	[Path("UI/Prefab/Popup_SystemMessage")]
	MsgBox,
	
	[Path("UI/Prefab/Popup_BattleResult")]
	BattleResult,

	[Path("UI/Prefab/Popup_BattleAnalysis")]
	BattleAnalysis,

	/// <summary>
	/// This member and QuestUnitTop, QuestUnitList, QuestLimitedList and QuestEventList point at
	/// Panel_ prefabs rather than Popup_ ones, so a search for popups by the Popup_ prefix misses
	/// them.
	/// </summary>
	[Path("UI/Prefab/Panel_TitleTop")]
	TitleTop,

	[Path("UI/Prefab/Popup_SupportChar")]
	SupportChar,
	
    [Path("UI/Prefab/Popup_UnionMemberRequest")]
	UnionMemberRequest,
		
    [Path("UI/Prefab/Popup_UnionInputBox")]
	UnionInputBox,
	
    [Path("UI/Prefab/Popup_UnionReport")]
	UnionReport,
	
    /// <summary>
    /// The member name differs from the prefab: CharLvUp points at Popup_CharaBulkLvUP, so search
    /// by the path string, not the member name, when locating its prefab.
    /// </summary>
    [Path("UI/Prefab/Popup_CharaBulkLvUP")]
	CharLvUp,
	
	[Path("UI/Prefab/Popup_ProposalWindow")]
	ProposalWindow,
	
	[Path("UI/Prefab/Panel_QuestUnitTop")]
	QuestUnitTop,
	
	[Path("UI/Prefab/Panel_QuestUnitList")]
	QuestUnitList,
	
    [Path("UI/Prefab/Popup_QuestUnitSweep")]
	QuestUnitSweep,
	
    [Path("UI/Prefab/Popup_QuestSweep")]
	QuestSweep,
	
	[Path("UI/Prefab/Popup_QuestSweepResult")]
	QuestSweepResult,
	
	[Path("UI/Prefab/Popup_QuestUnitUnlock")]	
	QuestUnitUnlock,

	[Path("UI/Prefab/Panel_QuestLimitedList")]
	QuestLimitedList,

	[Path("UI/Prefab/Panel_QuestEventList")]
	QuestEventList,
	
	[Path("UI/Prefab/Popup_ItemGet")]
	ItemGet,	
	
    [Path("UI/Prefab/Popup_PvpBattleHistory")]
	PvPBattleHistory,
	
	[Path("UI/Prefab/Popup_PvPBattleResult")]
	PvPBattleResult,
	
	[Path("UI/Prefab/Popup_PvpBuyMatchCount")]
	PvPBuyMatchCount,
	
	[Path("UI/Prefab/Popup_PvpBuyRefreshCount")]
	PvPBuyRefreshCount,
	
	[Path("UI/Prefab/Popup_PvpRankReward")]
	PvPRankReward,
		
	[Path("UI/Prefab/Popup_ShopDetailsBuy")]
	ShopDetailsBuy,
		
	[Path("UI/Prefab/Popup_ShopBuyComplete")]
	ShopBuyComplete,
	
	[Path("UI/Prefab/Popup_MissionList")]
	MissionList,
	
	[Path("UI/Prefab/Popup_MissionDetail")]
	MissionDetail,
	
	[Path("UI/Prefab/Popup_MissionReward")]
	MissionReward,
	
	[Path("UI/Prefab/Popup_MissionGetAll")]
	MissionGetAll,
		
	[Path("UI/Prefab/Popup_AccHowToGet")]
	AccHowToGet,

	[Path("UI/Prefab/Popup_CheatBox")]
	CheatBox,
	
	[Path("UI/Prefab/Popup_GachaResult")]
	GachaResult,

	[Path("UI/Prefab/Popup_Config")]
	Config,
	
	[Path("UI/Prefab/Popup_CharaSkillInfo")]
	CharaSkillInfo,
	
	[Path("UI/Prefab/Popup_CharaDetailStatus")]
	CharaDetailStatus,
	
	[Path("UI/Prefab/Popup_VipRankUp")]
	VipRankUp,
	
	[Path("UI/Prefab/Popup_VIPHelp")]
	VipHelp,
	
	/// <summary>
	/// RankUnitSelect and RankBossSelect point at Popup_RankingUnitSelect and
	/// Popup_RankingBossSelect; the member names shorten Ranking to Rank.
	/// </summary>
	[Path("UI/Prefab/Popup_RankingUnitSelect")]
	RankUnitSelect,
	
	[Path("UI/Prefab/Popup_RankingBossSelect")]
	RankBossSelect,
	
    [Path("UI/Prefab/Popup_ItemGetAll")]
	ItemGetAll,
	
    [Path("UI/Prefab/Popup_AlchemyDailyGet")]
	AlchemyDailyGet,
	
	[Path("UI/Prefab/Popup_NotEnoughCash")]
	NotEnoughCash,
	
	[Path("UI/Prefab/Popup_NotEnoughVipLv")]
	NotEnoughVipLv,
	
	[Path("UI/Prefab/Popup_AlchemyLvFundBuy")]
	AlchemyLvFundBuy,
	
    [Path("UI/Prefab/Popup_AlchemyLvFundBuyComplete")]
	AlchemyLvFundBuyComplete,
					
    [Path("UI/Prefab/Popup_QuestAreaRelease")]
	QuestAreaRelease,
	
	[Path("UI/Prefab/Popup_NotEnoughDarkMatter")]
	NotEnoughDarkMatter,
	
	/// <summary>
	/// AlchemyDarkMatterResult points at Popup_DarkMatterResult; the member name adds an Alchemy
	/// prefix that the path lacks.
	/// </summary>
	[Path("UI/Prefab/Popup_DarkMatterResult")]
	AlchemyDarkMatterResult,

	[Path("UI/Prefab/Popup_AlchemySuperResult")]
	AlchemySuperResult,
	
	[Path("UI/Prefab/Popup_FacilityInfo")]
	FacilityInfo,	
	
	/// <summary>
	/// FacilityEvent points at the plain Popup_Facility prefab, while FacilityInfo above has its
	/// own Popup_FacilityInfo.
	/// </summary>
	[Path("UI/Prefab/Popup_Facility")]
	FacilityEvent,
	
	[Path("UI/Prefab/Popup_PresentSort")]
	PresentSort,

	[Path("UI/Prefab/Popup_PresentSearch")]
	PresentSearch,
	
    /// <summary>
    /// ChatTop points at Popup_Chat; ChatStamp, ChatUserInfo and ChatDestinationList below each
    /// have their own prefab.
    /// </summary>
    [Path("UI/Prefab/Popup_Chat")]
	ChatTop,
	
	//--------------------------------------------------
	// 유저간 대화 스탬프를 선택하는 UI
	//--------------------------------------------------
    [Path("UI/Prefab/Popup_ChatStampSelect")]
	ChatStamp,
	
    [Path("UI/Prefab/Popup_ChatUserInfo")]
	ChatUserInfo,

	[Path("UI/Prefab/Popup_ChatDestinationList")]
	ChatDestinationList,
	
	[Path("UI/Prefab/Popup_EquipSearch")]
	EquipSearch,	
	
	[Path("UI/Prefab/Popup_ItemSearch")]
	ItemSearch,
	
	[Path("UI/Prefab/Popup_ItemExpirationDateList")]
	ItemExpriationDateList,
	
    [Path("UI/Prefab/Popup_NotEnoughItem")]
	NotEnoughItem,
	
	[Path("UI/Prefab/Popup_DebugServerUrl")]
	DebugServerUrl,
	
	[Path("UI/Prefab/Popup_Exchange")]
	Exchange,
	
    [Path("UI/Prefab/Popup_AuctionRanking")]
	AuctionRanking,
				
	[Path("UI/Prefab/Popup_BattlePause")]
	BattlePause,
	
	[Path("UI/Prefab/Popup_BattleRetreat")]
	BattleRetreat,

    [Path("UI/Prefab/Popup_RepairCastle")]
	RepairCastle,
	
	[Path("UI/Prefab/Popup_ExtendLand")]
	ExtendLand,	
		
	[Path("UI/Prefab/Popup_ItemHowToGet")]
	ItemHowToGet,
	
	[Path("UI/Prefab/Popup_GachaProbability")]
	GachaProbability,
	
	[Path("UI/Prefab/Popup_TitleServerList")]
	TitleServerList,
	
	[Path("UI/Prefab/Popup_ItemExchange")]
	ItemExchange,
	
	[Path("UI/Prefab/Popup_AlchemyBuyQuestion")]
	AlchemyBuyQuestion,
	
	[Path("UI/Prefab/Popup_Agreement")]
	Agreement,
	
	[Path("UI/Prefab/Popup_ConnectionSnS")]
	ConnectionSnS,
	
	[Path("UI/Prefab/Popup_SnSComplete")]
	SnSComplete,
	
	[Path("UI/Prefab/Popup_BatchDownload")]
	BatchDownload,
	
	[Path("UI/Prefab/Popup_UnitQuestOpen")]
	UnitQuestOpen,

	[Path("UI/Prefab/Popup_TutorialEvent01")]
	Tutorial_Event01,

	[Path("UI/Prefab/Popup_CreateNickname")]
	CreateNickname,
	
	[Path("UI/Prefab/Popup_AppearContinent")]
	AppearContinent,
	
	[Path("UI/Prefab/Popup_ItemPackDetail")]
	ItemPackDetail,
	
	[Path("UI/Prefab/Popup_AgeVerification01")]
	AgeVerification01,
	
	[Path("UI/Prefab/Popup_AgeVerification02")]
	AgeVerification02,
	
	[Path("UI/Prefab/Popup_ProfileFavorite")]
	ProfileFavorite,
	
	[Path("UI/Prefab/Popup_ProfileTextChange")]
	ProfileTextChange,

    [Path("UI/Prefab/Popup_UnitDetail")]
    UnitDetail,

    [Path("UI/Prefab/Popup_GradeUpExchange")]
	GradeUpExchange,
	
	/// <summary>
	/// GradeUp points at Popup_CharaGradeUp, which is distinct from the Popup_GradeUpExchange
	/// prefab used by GradeUpExchange just above.
	/// </summary>
	[Path("UI/Prefab/Popup_CharaGradeUp")]
	GradeUp,
	
	[Path("UI/Prefab/Popup_PlayerLvup")]
	PlayerLvup,
	
	[Path("UI/Prefab/Popup_ContentRelease")]
	ContentRelease,
	
	[Path("UI/Prefab/Popup_DataRecovery")]
	DataRecovery,
	
	[Path("UI/Prefab/Popup_VideoPlayer")]
	VideoPlayer,

	[Path("UI/Prefab/Popup_Textbox")]
	Textbox,
	
	[Path("UI/Prefab/Popup_ContactForm")]
	ContactForm,

	[Path("UI/Prefab/Popup_ContactTop")]
	ContactTop,
	
	/// <summary>
	/// DropDownMenu has no Popup_ or Panel_ prefix, and its path equals the UIResPath.DropDownMenu
	/// constant, so renaming the prefab means updating both places.
	/// </summary>
	[Path("UI/Prefab/DropDownMenu")]
	DropDownMenu,
	
	/// <summary>
	/// WebView_SNS points at Popup_WebView, and WebText below points at a separate Popup_WebText.
	/// </summary>
	[Path("UI/Prefab/Popup_WebView")]
	WebView_SNS,
	
	[Path("UI/Prefab/Popup_WebText")]
	WebText,
	
	[Path("UI/Prefab/Popup_ItemDetail")]
	ItemDetail,
	
	[Path("UI/Prefab/Popup_BuyCompleteAP")]
	BuyCompleteAP,

	/// <summary>
	/// SummonCheck points at Popup_GachaSummonCheck.
	/// </summary>
	[Path("UI/Prefab/Popup_GachaSummonCheck")]
	SummonCheck,
	
	[Path("UI/Prefab/Popup_Maintenance")]
	Maintenance,
	
	[Path("UI/Prefab/Popup_UpdateApp")]
	UpdateApp,	

	/// <summary>
	/// TutorialTip and Tip point at numbered prefabs, Popup_TutorialTip01 and Popup_Tip01, though
	/// the member names carry no number.
	/// </summary>
	[Path("UI/Prefab/Popup_TutorialTip01")]
	TutorialTip,

	[Path("UI/Prefab/Popup_Tip01")]
	Tip,
	
	[Path("UI/Prefab/Popup_EquipChange")]
	EquipChange,
	
	[Path("UI/Prefab/Popup_DataContinue")]
	DataContinue,

	[Path("UI/Prefab/Popup_ShowContinueCode")]
	ShowContinueCode,

	[Path("UI/Prefab/Popup_ContinueInput")]
	ContinueInput,
	
	[Path("UI/Prefab/Popup_ContinueComplete")]
	ContinueComplete,

	[Path("UI/Prefab/Popup_MissionTip")]
	MissionTip,

	/// <summary>
	/// Elixir is the last member; adding new popup kinds after it leaves every existing integer
	/// value unchanged.
	/// </summary>
	[Path("UI/Prefab/Popup_Elixir")]
	Elixir,
}
