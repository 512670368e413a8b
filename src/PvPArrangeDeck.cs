/*
 * Screen for the PvP deck: its buttons open ranking rewards, the shop, missions and battle
 * history. It shows the characters of deck type 2 as 3D models. OnLoading must first get the
 * perspective character view from InstanceManager, because RefreshScreen places each actor under
 * one of its slots. RefreshScreen removes the previous actors, then starts a loading coroutine for
 * each of the five slots that holds a unit. Each coroutine registers its actor in deckUnitList and
 * moves the background under the bottom UI root. OnExit reverses this: it destroys the actors,
 * takes the background back, and returns the view to InstanceManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvPArrangeDeck : ScreenBase {
	/// <summary>
	/// Deck index sent to AccountManager and GD for the PvP deck.
	/// </summary>
	private const int PVP_Deck_Type = 2;
	/// <summary>
	/// Number of deck slots read, one per slot in uiChar3D.goSlot.
	/// </summary>
	private const int MaxCharCount = 5;

	// Top Menu
	public UIButton btnBack;

	// CHAR
	private GameObject goCharUI3D;
	private CharUI3D_Perspective uiChar3D;

	// Bottom Menu
	public GameObject goBGRoot;
	public UIButton btnMenuRanking, btnMenuRankingReward, btnMenuShop, btnMenuMission, btnMenuHistory, btnMenuHelp;

	// InGame Unit 3D
	private List<UnionActor> deckUnitList = new List<UnionActor>();

    void Awake()
	{
		btnBack.SetEventOnClick( EventBack );

		// Bottom Menu
		btnMenuRanking.SetEventOnClick( EventRanking );				// 랭킹
		btnMenuRankingReward.SetEventOnClick( EventRankingReward );	// 랭킹 보상
		btnMenuShop.SetEventOnClick( EventShop );					// 상점
		btnMenuMission.SetEventOnClick( EventMission );				// 미션
		btnMenuHistory.SetEventOnClick( EventHistory );				// 전적
		btnMenuHelp.SetEventOnClick( EventHelp );					// 도움말

		GlobalUtils.SetUISound(gameObject);
    }
	
	// Overrides ----------------------------------------------------------------------------
	public override void OnEnter()
	{
		MonoSingletonDontDestroyed<GD>.Instance.SetDeckArrangeScreenString( PVP_Deck_Type );
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Add( ScreenState.DeckArrange );
	}

	public override void OnExit()
	{
		ClearDeckUnitList();

		// Takes back the background that SetLayerArrangeForDetailCharView moved under the bottom
		// UI root.
		goBGRoot.transform.parent = this.transform;
		if (goCharUI3D != null)
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return( goCharUI3D );
		
		Release();
	}
	// --------------------------------------------------------------------------------------

	void EventBack(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen();
	}

	void EventMyPage(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set( ScreenState.MyPage );
	}

	// Load Screen
	public override IEnumerator OnLoading()
	{
		// Waits a frame before getting the view and building actors.
		yield return new WaitForEndOfFrame();

		goCharUI3D = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources( "UI/Etc/CharUI3D_CHAR_Perspective" );
		uiChar3D = goCharUI3D.GetComponent<CharUI3D_Perspective>();

		RefreshScreen();
	}

	void Release() {}
		
	void onSelectedUnit(UnitData unit) {}

	void ClearDeckUnitList()
	{
		for (int i = 0; i < deckUnitList.Count; ++i)
		{
			deckUnitList[i].Release();
			Destroy( deckUnitList[i].gameObject );
		}

		deckUnitList.Clear();
	}

	/// <summary>
	/// Blocks input with the black screen while the actor initializes. It then attaches the actor
	/// at the slot's origin with its label hidden, and registers it for cleanup.
	/// </summary>
	IEnumerator coLoadChar(UnitData data, GameObject goParent)
	{
		// loading
		UIBlackScreen.Instance.SetBlock(true, true);

		GameObject go = new GameObject("Char3D:" + data.Data.unit_id);
		UnionActor actor = go.AddComponent<UnionActor>();
		yield return actor.Initialize(data);

        actor.SetCharUIScreen(true);
        actor.VisibleLabel(false);

		actor.transform.parent = goParent.transform;
		actor.transform.localPosition = Vector3.zero;

		deckUnitList.Add(actor);

		// Runs once per loaded unit.
		SetLayerArrangeForDetailCharView();

		// loading finish
		UIBlackScreen.Instance.SetBlock(false, true);
	}

	void SetLayerArrangeForDetailCharView()
	{
		// Puts the bottom camera and background on the GUI_BOTTOM layer and moves the background
		// under the bottom UI root. The camera object is then turned off and back on.
		GameObjectExtensions.SetLayerRecursively(MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.transform.gameObject, "GUI_BOTTOM");
		GameObjectExtensions.SetLayerRecursively(goBGRoot, "GUI_BOTTOM");

		MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Bottom, goBGRoot);
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.transform.gameObject.SetActive(false);
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.transform.gameObject.SetActive(true);
	}

	void EventRanking(GameObject go)
	{
	}

	void EventRankingReward(GameObject go)
	{
		TransparentLoading.Process( true, APIRequest.Instance.coPvpGetRankingRewardList() );
	}

	void EventShop(GameObject go)
	{
		// Shop type is set before the screen switch, through objMenuSend.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = ShopType.colosseo;
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set( ScreenState.Shop );
	}

	void EventMission(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set( ScreenState.Mission );
	}

	void EventHistory(GameObject go)
	{
		// Opens the history popup, then requests the personal record under the loading overlay.
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBattleHistory>(PopupType.PvPBattleHistory, true);

		TransparentLoading.Process( true, APIRequest.Instance.coPvpGetColosseoPersonalRecord() );
	}

	void EventHelp(GameObject go)
	{
	}

	public void RefreshScreen()
	{
		// Clears old actors first, so a refresh does not stack models in the slots.
		ClearDeckUnitList();

        PlayerDeck deck = MonoSingleton<AccountManager>.Instance.GetDeck(PVP_Deck_Type);
		if (deck != null) 
		{
			PlayerUnit pu = null;
			for (int i = 0; i < MaxCharCount; ++i)
			{
				// Empty slots return null and are skipped, so a partial deck loads only its units.
				pu = MonoSingleton<AccountManager>.Instance.GetDeckUnit( deck, i );
				if (pu == null)
					continue;
				
				UnitData thisCharacter = new UnitData(pu);
				// Each unit gets its own coroutine under TransparentLoading, so slots can finish
				// in any order.
				TransparentLoading.Process(true, coLoadChar( thisCharacter, uiChar3D.goSlot[i] ));
			}
		}
	}
}
