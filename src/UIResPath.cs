/*
 * Collects prefab resource paths for shared UI pieces and list items as string constants under
 * UI/Prefab/, so callers name a constant instead of repeating the literal. Because they are const,
 * each value is copied into the referencing code at compile time, so a changed path takes effect
 * only after that code is recompiled. The class holds no state and has no methods.
 */
using UnityEngine;

//==============================================================================
// 공통UI
//==============================================================================
public static class UIResPath
{
	/// <summary>
	/// Static_Header points at a Panel_ prefab, unlike the Ico_ icon paths that follow.
	/// </summary>
	public const string Static_Header = "UI/Prefab/Panel_StaticHeader"; //상단UI
	public const string EquipIcon 		= "UI/Prefab/Ico_EquipIcon";
	public const string ItemIcon 		= "UI/Prefab/Ico_ItemIcon";
	public const string EtcIcon 		= "UI/Prefab/Ico_EtcIcon";
	public const string SkillItem 		= "UI/Prefab/SkillItem";
	/// <summary>
	/// CharIcon maps to Ico_CharaIcon; several constant names here shorten Chara to Char, so match
	/// on the string when searching for a prefab's users.
	/// </summary>
	public const string CharIcon		= "UI/Prefab/Ico_CharaIcon";
	public const string FacilityIcon	= "UI/Prefab/Ico_FacilityIcon";
	public const string CharIcon_BattleResult = "UI/Prefab/CharIcon_BattleResult";
	public const string CharIcon_Deck	= "UI/Prefab/CharIcon_Deck";
	/// <summary>
	/// EquipmentIcon is a separate prefab from EquipIcon above, not an alias for the same path.
	/// </summary>
	public const string EquipmentIcon	= "UI/Prefab/EquipmentIcon";			//전투 결과창에 장비 아이템 보상
	public const string RewardIcon 		= "UI/Prefab/RewardIcon";
	public const string RoleIcon		= "UI/Prefab/RoleIcon";
	public const string CharMypageIcon	= "UI/Prefab/Ico_CharaMypIcon"; //마이페이지에서 보이는 캐릭터들
	public const string InspectionChar	= "UI/Prefab/InspectionChar";	// 캐릭터 상세보기
	
	
	//==============================================================================
	// 스크롤
	//==============================================================================
	public const string ScrUnitQuest				= "UI/Prefab/Scr_UnitQuest";				//유닛퀘스트리스트 스크롤 아이템
	public const string ScrUnitQuestDetail			= "UI/Prefab/Scr_UnitQuestDetail";			//유닛퀘스트 리스트에서 하단에 보여지는 상세 퀘스트 정보
	public const string ScrGachaMenu				= "UI/Prefab/Scr_GachaMenu";
	public const string ScrPvPEnemyUnit				= "UI/Prefab/Scr_PvPEnemyUnit";
	public const string ScrPvPBattleHistory         = "UI/Prefab/Scr_PvPBattleHistory";
	public const string ScrNormalShopMenu			= "UI/Prefab/Scr_NormalShopMenu";
	public const string ScrNormalShopItem			= "UI/Prefab/Scr_NormalShopItem";
	public const string ScrMission					= "UI/Prefab/Scr_Mission";	
	public const string ScrMissionReward			= "UI/Prefab/Scr_MissionReward";	
	public const string ScrMissionGetAll			= "UI/Prefab/Scr_MissionGetAll";	
	public const string ScrSpecialShopMenu			= "UI/Prefab/Scr_SpecialShopMenu";
	public const string ScrRankMenu					= "UI/Prefab/Scr_RankMenu";
	public const string ScrRankItem					= "UI/Prefab/Scr_RankItem";
	public const string ScrPresentItem				= "UI/Prefab/Scr_PresentItem";
	public const string ScrRankingReward			= "UI/Prefab/Scr_RankingReward";
	public const string ScrItemGetAllItem			= "UI/Prefab/Scr_ItemGetAllItem";
	public const string ScrCharStatList				= "UI/Prefab/Scr_CharStatList";
	public const string ScrAlchemyMenu				= "UI/Prefab/Scr_AlchemyMenu";
	/// <summary>
	/// ScrAlchemyLevelItem points at Scr_AlchemyStoneFundItem, a prefab name that does not follow
	/// the constant's name.
	/// </summary>
	public const string ScrAlchemyLevelItem			= "UI/Prefab/Scr_AlchemyStoneFundItem";
	/// <summary>
	/// Though grouped with the scroll items, AreaPoint and several later constants such as
	/// ChapterTitle and StampIcon carry no Scr_ prefix in their paths.
	/// </summary>
	public const string AreaPoint					= "UI/Prefab/QuestAreaPoint";				//스토리 퀘스트 지역 포인트 
	public const string ScrLimitedQuestDetail		= "UI/Prefab/Scr_LimitedQuestDetail";		//한정 퀘스트 상세 설명
	public const string ScrFacilityProposalUnit		= "UI/Prefab/Scr_FacilityProposalUnit";
	public const string ScrVipBanner				= "UI/Prefab/Scr_VipBanner";
	public const string ScrChatList					= "UI/Prefab/Scr_ChatList";
	public const string ScrUserTalkList				= "UI/Prefab/Scr_UserTalkList";
	public const string ScrGachaBox					= "UI/Prefab/Scr_GachaBox";
	public const string ScrGachaRankItem			= "UI/Prefab/Scr_GachaRankItem";
	public const string ChapterTitle				= "UI/Prefab/ChapterTitle";
	public const string FacilityFloatingIcon		= "UI/Prefab/FacilityFloatingIcon";				//부유하는 시설물 아이콘 (시설물/퀘스트 이벤트)
	/// <summary>
	/// AccHowToGetItem drops the Scr prefix from its constant name, but its path still uses
	/// Scr_AccHowToGetItem.
	/// </summary>
	public const string AccHowToGetItem				= "UI/Prefab/Scr_AccHowToGetItem";				//악세사리 획득 방법 스크롤 뷰 아이템
	public const string ToggleContentItem			= "UI/Prefab/Scr_ToggleContentItem";
	public const string StampIcon					= "UI/Prefab/StampIcon";
	public const string ScrItemExpirationDateItem	= "UI/Prefab/Scr_ItemExpirationDateItem";
	public const string ScrVipPrivilegeList			= "UI/Prefab/Scr_VipPrivilegeList";
	/// <summary>
	/// SkillIcon targets Ico_SkillIcon and differs from SkillItem near the top, which targets
	/// UI/Prefab/SkillItem.
	/// </summary>
	public const string SkillIcon 					= "UI/Prefab/Ico_SkillIcon";			//스킬 아이콘							
	public const string ScrMissionFindItem			= "UI/Prefab/Scr_MissionFindItem";
	public const string ScrQuestUnitSweep			= "UI/Prefab/Scr_QuestUnitSweep"; 		//유닛 소탕 스크롤
	public const string ScrQuestSweepResult			= "UI/Prefab/Scr_QuestSweepResult";
	public const string ScrGachaProbabilityItem		= "UI/Prefab/Scr_GachaProbabilityItem";
	public const string ScrGachaProbabilityItemTitle= "UI/Prefab/Scr_GachaProbabilityItemTitle";
	public const string ScrQuestMenu				= "UI/Prefab/Scr_QuestMenu";
	public const string ScrSpecialShopStoneItem		= "UI/Prefab/Scr_SpecialShopStoneItem";
	public const string ScrSpecialShopVipItem		= "UI/Prefab/Scr_SpecialShopVipItem";
	public const string ScrTitleServerListMenu		= "UI/Prefab/Scr_TitleServerListMenu";
	public const string ScrConfigMuteUser			= "UI/Prefab/Scr_ConfigMuteUser";
	/// <summary>
	/// Scr_TitleServerListItem keeps an underscore in its constant name while its neighbour
	/// ScrTitleServerListMenu does not; callers must use the exact spelling.
	/// </summary>
	public const string Scr_TitleServerListItem		= "UI/Prefab/Scr_TitleServerListItem";
	public const string WebTextList_Unit			= "UI/Prefab/WebTextList_Unit";
	/// <summary>
	/// DropDownMenu holds the same path as the Path attribute on PopupType.DropDownMenu; the two
	/// are separate literals, so a moved prefab needs both edited.
	/// </summary>
	public const string DropDownMenu				= "UI/Prefab/DropDownMenu";
	public const string ScrContact					= "UI/Prefab/Scr_Contact";
	public const string ScrDropDownItem				= "UI/Prefab/Scr_DropDownItem";
	public const string ScrSpecialShopSpItem		= "UI/Prefab/Scr_SpecialShopSpItem";
	public const string ScrGachaPointRewardItem		= "UI/Prefab/Scr_GachaPointRewardItem";
	
	/// <summary>
	/// These two banners use a UnitMissionBanner prefix in their paths while the constants are
	/// named UIMissionBanner, and they differ only in the trailing 01 or 02.
	/// </summary>
	public const string UIMissionBanner01			= "UI/Prefab/UnitMissionBanner01";
	public const string UIMissionBanner02			= "UI/Prefab/UnitMissionBanner02";

}
