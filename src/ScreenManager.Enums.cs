using UnityEngine;

/// <summary>
/// Screen State
/// 메인로비 화면 전환에 대한 State
/// </summary>
public enum ScreenState
{
	/// <summary>
	/// BlackScreen is 0, so a default ScreenState value is BlackScreen.
	/// </summary>
	[Path("UI/Prefab/Panel_BlackScreen")]
	BlackScreen,

	[Path("UI/Prefab/Panel_MyPage")]
	MyPage,

	[Path("UI/Prefab/Panel_UnionTop")]
	Union,
	
	[Path("UI/Prefab/Panel_UnionPlayerInfo")]
	UnionPlayerInfo,

	[Path("UI/Prefab/Panel_Character")]
	Character,

	[Path("UI/Prefab/Panel_QuestAreaSelect")]
	QuestAreaSelect,

	[Path("UI/Prefab/Panel_QuestAreaInfo")]
	QuestAreaInfo,

	[Path("UI/Prefab/Panel_BattleHud")]
	Game,

	[Path("UI/Prefab/Panel_GachaTop")]
	Gacha,

	[Path("UI/Prefab/Panel_ItemListTop")]
	ItemList,
		
	[Path("UI/Prefab/Panel_ShopTop")]
	Shop,
	
	[Path("UI/Prefab/Panel_MissionTop")]
	Mission,
		
	[Path("UI/Prefab/Panel_PvpTop")]
	Pvp,

	[Path("UI/Prefab/Panel_PvpArrangeDeck")]
	PvPArrangeDeck,

	[Path("UI/Prefab/Panel_PvpBattleReady")]
	PvPBattleReady,

	[Path("UI/Prefab/Panel_DeckArrange")]
	DeckArrange,

	[Path("UI/Prefab/Panel_AccTop")]
	AccEquip,

	[Path("UI/Prefab/Panel_VIPTop")]
	Vip,

	[Path("UI/Prefab/Panel_ShopSpecialTop")]
	VipShop,

	[Path("UI/Prefab/Panel_RankingTop")]
	Ranking,

	[Path("UI/Prefab/Panel_PresentTop")]
	Present,
		
	[Path("UI/Prefab/Panel_AlchemyTop")]
	Alchemy,									

	[Path("UI/Prefab/Panel_QuestArea")]
	QuestArea,								

	[Path("UI/Prefab/Panel_ProfileTop")]
	PlayerProfile,							

	[Path("UI/Prefab/Panel_GachaProgress")]
	GachaProgress,							

	[Path("UI/Prefab/Panel_GradeUpProgress")]
	GradeUpProgress,							

	[Path("UI/Prefab/Panel_UnitUnlockProgress")]
	UnitUnlockProgress,							
	
	[Path("UI/Prefab/Panel_Opening")]
	Opening,
	
	/// <summary>
	/// Total has no Path and counts the screens above it. Keep it last.
	/// </summary>
	Total,
}

//==============================================================================
// PresentType
//==============================================================================
public enum PresentType : byte
{
	/// <summary>
	/// Values are fixed explicitly and the type is byte-backed. Keep the numbers as they are when
	/// reordering.
	/// </summary>
	NoLimit	= 0,	// 선물 왔고, 받기 가능
	Limit	= 1,	// 선물 왔는데, 선물함 용량이 꽉 차서 받을 수 없음.
	Receive	= 2,	// 받을 수 있는 선물 없음
}

//==============================================================================
// 정렬 메뉴
//==============================================================================
public enum SortMenu : byte
{
	PresentScreen = 0,	// 선물 정렬용
	ItemScreen 	  = 1,	// 교환아이템 정렬용
	/// <summary>
	/// Equipment takes the implicit value 2.
	/// </summary>
	Equipment		// 장비창 아이템 정렬용
}

public enum QuestType {
	main,
	unit,
	limited,
	/// <summary>
	/// Named event_quest because event is a reserved C# keyword.
	/// </summary>
	event_quest,
	tower
}

public enum ShopType
{
	normal,				//<-크리스탈 상점 
	colosseo,			//<-콜로세오 상점 
	union,				//<-연맹 상점 
	cave,	
	event_a,			//스탬프
	event_b				//윙크
}

public enum VipShopMenu
{
	platform_coin,
	vip,
	special,
	/// <summary>
	/// End is a count of 3, not a real menu. Keep it last.
	/// </summary>
	End
}

//==============================================================================
// UI 루트 타입
//==============================================================================
public enum UIRootType {
	Base, 		// UI화면						: 공통UI
	Popup, 		// 일반 팝업창 					: 화면UI
	Loading, 	// 로딩중 						: 로딩UI
	System, 	// 화면UI, 팝업, 로딩창을 덮는 화면을 가림 : 시스템UI
	Bottom		// 가장 아래 화면 				: 배경UI
}

public enum WorldAIState
{
	Idle,					//대기 상태 
	Wait,
	Move,					//이동
	Request,				//봉신 요청
	Fealty,					//봉신 유지
	CommandReady,			//명령 준비
	Ready,					//준비

	/// <summary>
	/// Placed after Ready, so it gets 7. Appending here leaves the other values unchanged.
	/// </summary>
	CommandReady_Tutorial,	//튜토리얼 명령 준비 
}

public enum WorldActorIcon
{
	none,
	fealty,
	request,
	adv,
}

public enum UniWebViewTransitionEdge {
	None,
	Top,
	Left,
	Bottom,
	Right
}

public enum UniWebViewOrientation {
	Portrait,
	LandScape
}
