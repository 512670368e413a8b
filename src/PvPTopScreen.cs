/*
 * Runs the PvP lobby: the player's rank, power and match points, a list of opponents, a rotating
 * showcase of top rankers with a 3D model, and menu buttons to other screens. OnLoading loads the
 * scene and camera, awaits the PvP top data and the player's PvP deck, builds up to four opponent
 * rows, and shows ranker 0. OnEnter then starts a chain of coroutines that moves to the next
 * ranker every five seconds. Tapping an opponent stores it as the target in PvPDataProcess and
 * opens its deck panel, and the battle-ready button sends a start reservation with a BattleForce
 * flag. OnExit hands back the camera, model and pooled icons and puts the background root back
 * under this screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PvPTopScreen : ScreenBase
{
	private const int MaxCharCount = 5;

	/// <summary>
	/// Caps the opponent rows built in OnLoading.
	/// </summary>
	private const int MaxEnemyCount = 4;

	private const int PVP_Deck_Type = 2;

	public UIButton btnBack;

	public UIButton btnRefresh;

	public UIButton btnEnemyProfile;

	public UIButton btnEnemyReadyBattle;

	public UIButton btnEnemyClose;

	public UIButton btnMenuRanking;

	public UIButton btnMenuRankingReward;

	public UIButton btnMenuShop;

	public UIButton btnMenuMission;

	public UIButton btnMenuHistory;

	public UIButton btnMenuHelp;

	public UIButton btnMenuArrangeDeck;

	public UIButton btnBuyMatchCount;

	public UIButton btnRankerReplay;

	public UIButton btnRankerDetails;

	public UIRecycleScrollView scrollview;

	public UILabel labelMyTotalPower;

	public UILabel labelMyRank;

	public UILabel labelMatchCount;

	public UILabel labelNotEnoughMatchCount;

	public UILabel labelRecoveryMatchCount;

	public GameObject goMatchCount;

	public GameObject goNotEnoughMatchCount;

	public GameObject goRankerInfo;

	public GameObject goRankerUnionInfo;

	public GameObject goEnemyDeckInfo;

	public UILabel labelRankerTitle;

	public UILabel labelRankerName;

	public UILabel labelRankerLevel;

	public UILabel labelRankerTotalPower;

	public UILabel labelRankerUnionName;

	public UILabel labelEnemyDeckName;

	public Transform[] tsmEnemyUnit;

	private GameObject[] goEnemyCharIcon;

	private CharIcon[] EnemyCharIcon;

	public UILabel[] labelEnemyDeckLv;

	private GameObject goCharUI3D;

	private UnionActor rankerActor;

	public GameObject goBGRoot;

	public UIStateToggle toggleRankingLabel;

	public GameObject goLabelEff;

	public GameObject goRight;

	public GameObject goStoneIcon;

	public UILabel labelStone;

	[HideInInspector]
	public bool isAvailableMatch;

	private int rankerIndex;

	private int replayRankerIndex;

	private GameObject goBGCamera;

	private Vector3 staticPos_Right = Vector3.zero;

	private void Awake()
	{
		NGUIExtensions.SetEventOnClick(btnBack, EventBack);
		NGUIExtensions.SetEventOnClick(btnRefresh, EventRefresh);
		NGUIExtensions.SetEventOnClick(btnBuyMatchCount, EventBuyMatchCount);
		NGUIExtensions.SetEventOnClick(btnEnemyProfile, EventEnemyProfile);
		NGUIExtensions.SetEventOnClick(btnEnemyReadyBattle, EventEnemyBattleReady);
		NGUIExtensions.SetEventOnClick(btnEnemyClose, EventEnemyClose);
		NGUIExtensions.SetEventOnClick(btnMenuRanking, EventRanking);
		NGUIExtensions.SetEventOnClick(btnMenuRankingReward, EventRankingReward);
		NGUIExtensions.SetEventOnClick(btnMenuShop, EventShop);
		NGUIExtensions.SetEventOnClick(btnMenuMission, EventMission);
		NGUIExtensions.SetEventOnClick(btnMenuHistory, EventHistory);
		NGUIExtensions.SetEventOnClick(btnMenuHelp, EventHelp);
		NGUIExtensions.SetEventOnClick(btnMenuArrangeDeck, EventArrangeDeck);
		NGUIExtensions.SetEventOnClick(btnRankerReplay, EventRankerReplay);
		NGUIExtensions.SetEventOnClick(btnRankerDetails, EventRankerDetails);
		goEnemyCharIcon = new GameObject[MaxCharCount];
		EnemyCharIcon = new CharIcon[MaxCharCount];
		GlobalUtils.SetUISound(base.gameObject);
		NGUIExtensions.SoundCancel(btnBack);
		NGUIExtensions.SoundCancel(btnEnemyClose);
	}

	private void Start()
	{
	}

	public override void OnEnter()
	{
		goEnemyDeckInfo.SetActive(false);
		goRankerInfo.SetActive(true);
		SetDetailData();
		scrollview.enabled = false;
		// The first change after the ranker shown in OnLoading comes five seconds later.
		StartCoroutine(coRepeatRankerProfile(rankerIndex));
	}

	public override void OnExit()
	{
		if (goBGCamera != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goBGCamera);
		}
		if (rankerActor != null)
		{
			rankerActor.Release();
			UnityEngine.Object.Destroy(rankerActor.gameObject);
		}
		// SetLayerArrangeForDetailCharView moves goBGRoot under the shared bottom UI root, so it
		// is moved back here before the screen goes.
		goBGRoot.transform.parent = base.transform;
		if (goCharUI3D != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goCharUI3D);
		}
		ClearEnemyChar();
		if (scrollview != null)
		{
			scrollview.Destory();
		}
	}

	public override IEnumerator OnLoading()
	{
		yield return new WaitForEndOfFrame();
		yield return LoadScene(string.Format("Scenes/{0}/{0}.unity", 104));
		goBGCamera = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/PVP_TopCamera");
		yield return MonoSingleton<APIRequest>.Instance.coPvpTop();
		yield return MonoSingleton<APIRequest>.Instance.coUnitGetPlayerDeck(PVP_Deck_Type);
		// Six opponents give four rows and three opponents give three.
		int scrCount = (MonoSingleton<PvPDataProcess>.Instance.EnemyList.Count > MaxEnemyCount) ? MaxEnemyCount : MonoSingleton<PvPDataProcess>.Instance.EnemyList.Count;
		scrollview.Init("UI/Prefab/Scr_PvPEnemyUnit", scrCount, EventListUpdate, true);
		scrollview.InitPosition(false);
		// A refresh cost of 0 hides the coin icon and shows the "free" text; any other cost is
		// shown as a number. RefreshScreen repeats this logic.
		if (MonoSingleton<PvPDataProcess>.Instance.MainData.nextUpdateListUsePfCoin == 0)
		{
			goStoneIcon.SetActive(false);
			labelStone.text = SystemString.Get("word_free", false);
		}
		else
		{
			goStoneIcon.SetActive(true);
			labelStone.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.MainData.nextUpdateListUsePfCoin);
		}
		ClearEnemyChar();
		// The model holder is fetched before ranker 0 is awaited, so the first ranker's model and
		// labels are ready before OnEnter runs.
		goCharUI3D = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Etc/CharUI3D_CHAR");
		rankerIndex = 0;
		yield return coSetRankerData(rankerIndex);
	}

	private IEnumerator LoadScene(string scenename)
	{
		yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadSceneAsync(scenename, LoadSceneMode.Single);
	}

	public void SetDetailData()
	{
		if (MonoSingleton<AccountManager>.Instance.CurrentDeck == null)
		{
			// With no current deck, deck type 2 is selected, the same value as PVP_Deck_Type, so
			// the power shown comes from the PvP deck.
			MonoSingleton<AccountManager>.Instance.SetCurrentDeck(2);
		}
		labelMyRank.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.rank);
		labelMyTotalPower.text = SB.Str(MonoSingleton<AccountManager>.Instance.CurrentDeck.total_power);
		// With points left, the count is shown as current over maximum; at zero, the zero count is
		// shown with the price of a recovery.
		bool hasMatchPoint = MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.colosseo_point_now > 0;
		goMatchCount.SetActive(hasMatchPoint);
		goNotEnoughMatchCount.SetActive(!hasMatchPoint);
		if (hasMatchPoint)
		{
			labelMatchCount.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.colosseo_point_now, "/", MonoSingleton<PvPDataProcess>.Instance.MainData.maxPoint);
		}
		else
		{
			labelNotEnoughMatchCount.text = MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.colosseo_point_now.ToString();
			labelRecoveryMatchCount.text = SB.FormatStr(SystemString.Get("msg_pvp_recovery_match_cash", false), MonoSingleton<PvPDataProcess>.Instance.MainData.nextRecoveryUsePfCoin);
		}
	}

	private void EventBack(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(true);
	}

	private void EventListUpdate(GameObject go, int index)
	{
		UIScr_PvPEnemyUnit enemyUnit = go.GetComponent<UIScr_PvPEnemyUnit>();
		if (enemyUnit != null)
		{
			// Row index picks the EnemyList entry, and that entry's id picks the deck; a tap
			// passes that id to SelectPlayer.
			PlayerDeck enemyDeck = MonoSingleton<PvPDataProcess>.Instance.GetEnemyDeck(MonoSingleton<PvPDataProcess>.Instance.EnemyList[index].id);
			enemyUnit.Set(MonoSingleton<PvPDataProcess>.Instance.EnemyList[index], enemyDeck, SelectPlayer);
		}
	}

	private void EventRefresh(GameObject go)
	{
		// A free refresh is requested at once and the list is rebuilt. A paid refresh opens the
		// purchase popup only while update_target_list is below maxUpdateCount, for example 2 used
		// of 3. Otherwise the max-refresh message is shown.
		if (MonoSingleton<PvPDataProcess>.Instance.MainData.nextUpdateListUsePfCoin == 0)
		{
			TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPvpUpdateTargetList());
			RefreshScreen();
		}
		else if (MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.update_target_list < MonoSingleton<PvPDataProcess>.Instance.MainData.maxUpdateCount)
		{
			UIPopup_PvPBuyRefreshCount popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBuyRefreshCount>(PopupType.PvPBuyRefreshCount, true, false);
			if (popup != null)
			{
				popup.Set(UIPopup_PvPBuyRefreshCount.Type.PvP, onEventRefresh, MonoSingleton<PvPDataProcess>.Instance.MainData.nextUpdateListUsePfCoin);
			}
		}
		else
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_max_refresh_count", false));
		}
	}

	private void onEventRefresh(int value)
	{
		if (value == (int)UIPopup_PvPBuyRefreshCount.ResultStatus.OK)
		{
			TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPvpUpdateTargetList());
		}
		else if (value == (int)UIPopup_PvPBuyRefreshCount.ResultStatus.Buy)
		{
			// Buy means too little currency, so the player is sent to the currency tab of the VIP
			// shop.
			MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = VipShopMenu.platform_coin;
			MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop, null);
		}
	}

	private void SelectPlayer(int id)
	{
		// The target deck and player are stored before the checks, so PvPBattleReady and the start
		// request read them; the deck panel opens only when both were found.
		MonoSingleton<PvPDataProcess>.Instance.TargetPlayerDeck = MonoSingleton<PvPDataProcess>.Instance.GetEnemyDeck(id);
		MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData = MonoSingleton<PvPDataProcess>.Instance.GetEnemyPlayer(id);
		if (MonoSingleton<PvPDataProcess>.Instance.TargetPlayerDeck == null)
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SB.Str("Not Found Player's Deck!:", id));
		}
		else if (MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData == null)
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SB.Str("Not Found Player!:", id));
		}
		else
		{
			ActiveEnemyDeck(true);
		}
	}

	private void ClearEnemyChar()
	{
		// Every slot is handed to the pool and cleared, so the next ActiveEnemyDeck starts from
		// empty slots.
		for (int i = 0; i < goEnemyCharIcon.Length; i++)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", goEnemyCharIcon[i], false);
			goEnemyCharIcon[i] = null;
		}
	}

	private void ActiveEnemyDeck(bool active)
	{
		ClearEnemyChar();
		goEnemyDeckInfo.SetActive(active);
		if (active)
		{
			// The profile button is hidden for player_type 1 and shown for any other type.
			if (MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.player_type == 1)
			{
				btnEnemyProfile.gameObject.SetActive(false);
			}
			else
			{
				btnEnemyProfile.gameObject.SetActive(true);
			}
			labelEnemyDeckName.text = MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.name;
			PlayerDeck targetPlayerDeck = MonoSingleton<PvPDataProcess>.Instance.TargetPlayerDeck;
			PlayerUnit playerUnit = null;
			List<PlayerUnit> units = new List<PlayerUnit>();
			for (int i = 0; i < MaxCharCount; i++)
			{
				playerUnit = GD.GetUnitFromDeck(targetPlayerDeck, i);
				if (playerUnit != null)
				{
					units.Add(playerUnit);
				}
			}
			// Units are ordered by position_order from the unit master table, lowest first, so
			// icons follow that order rather than deck slot order.
			units.Sort(delegate(PlayerUnit lhs, PlayerUnit rhs)
			{
				master_unitRow lhsRow = Singleton<TableManager>.Instance.unitList.GetRow(lhs.unit_id);
				master_unitRow rhsRow = Singleton<TableManager>.Instance.unitList.GetRow(rhs.unit_id);
				return (lhsRow.position_order > rhsRow.position_order) ? 1 : (-1);
			});
			// All level labels are blanked first, so slots past units.Count stay blank; three
			// units with five labels leave labels 3 and 4 empty.
			for (int j = 0; j < labelEnemyDeckLv.Length; j++)
			{
				labelEnemyDeckLv[j].text = string.Empty;
			}
			for (int k = 0; k < units.Count; k++)
			{
				labelEnemyDeckLv[k].text = string.Empty;
				playerUnit = units[k];
				// Icon k is placed under tsmEnemyUnit[k], so index k matches across icons,
				// transforms and level labels.
				goEnemyCharIcon[k] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmEnemyUnit[k]);
				EnemyCharIcon[k] = goEnemyCharIcon[k].GetComponent<CharIcon>();
				labelEnemyDeckLv[k].text = SB.Str("Lv", playerUnit.level);
				UnitData unit = new UnitData(playerUnit);
				EnemyCharIcon[k].Set(unit, null, null);
			}
		}
	}

	private void EventEnemyClose(GameObject go)
	{
		ActiveEnemyDeck(false);
	}

	private void EventEnemyProfile(GameObject go)
	{
		MonoSingletonDontDestroyed<GD>.Instance.SetProfileScreenString(MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.id);
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.PlayerProfile, null);
	}

	private void EventEnemyBattleReady(GameObject go)
	{
		// Cleared on every press, before either branch runs.
		isAvailableMatch = false;
		// If the player's rank number is greater than the target's colosseo_rank, for example 50
		// against 10, the reservation is sent with BattleForce 0. Otherwise a confirmation box
		// appears, and OK sends it with BattleForce 1.
		if (MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.rank > MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.colosseo_rank)
		{
			MonoSingleton<PvPDataProcess>.Instance.BattleForce = 0;
			TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPvPStartReserve(MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.id, MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.player_type));
		}
		else
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(string.Empty, SystemString.Get("msg_pvp_low_level_battle", false), SystemString.Get("word_ok", false), SystemString.Get("word_cancel", false), onBattleReadyLower, onBattleCancel, true);
		}
	}

	private void onBattleReadyLower()
	{
		MonoSingleton<PvPDataProcess>.Instance.BattleForce = 1;
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPvPStartReserve(MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.id, MonoSingleton<PvPDataProcess>.Instance.TargetPlayerData.player_type));
	}

	private void onBattleCancel()
	{
	}

	public void MoveToBattleReady()
	{
		// Public entry to the battle-ready screen, which reads the target stored by SelectPlayer.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.PvPBattleReady, null);
	}

	public void RefreshScreen()
	{
		// Closes the deck panel and rebuilds the rows for every entry in EnemyList, with the
		// refresh cost label updated as in OnLoading.
		ActiveEnemyDeck(false);
		if (scrollview != null)
		{
			scrollview.Destory();
		}
		if (MonoSingleton<PvPDataProcess>.Instance.MainData.nextUpdateListUsePfCoin == 0)
		{
			goStoneIcon.SetActive(false);
			labelStone.text = SystemString.Get("word_free", false);
		}
		else
		{
			goStoneIcon.SetActive(true);
			labelStone.text = SB.Str(MonoSingleton<PvPDataProcess>.Instance.MainData.nextUpdateListUsePfCoin);
		}
		scrollview.Init("UI/Prefab/Scr_PvPEnemyUnit", MonoSingleton<PvPDataProcess>.Instance.EnemyList.Count, EventListUpdate, true);
		scrollview.InitPosition(false);
	}

	private void EventRanking(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Ranking, null);
	}

	private void EventRankingReward(GameObject go)
	{
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPvpGetRankingRewardList());
	}

	private void EventShop(GameObject go)
	{
		// The shop type is placed in objMenuSend before the screen change, so it is there when the
		// Shop screen is set.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = ShopType.colosseo;
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Shop, null);
	}

	private void EventMission(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Mission, null);
	}

	private void EventHistory(GameObject go)
	{
		// The history popup opens first, and the personal record request then runs under the
		// loading overlay.
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBattleHistory>(PopupType.PvPBattleHistory, true, false);
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPvpGetColosseoPersonalRecord());
	}

	private void EventHelp(GameObject go)
	{
		GLink.sharedInstance().executeArticle(2);
	}

	private void EventArrangeDeck(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.PvPArrangeDeck, null);
	}

	private IEnumerator coSetRankerData(int ranker)
	{
		// With no ranker data nothing changes, including rankerIndex.
		if (MonoSingleton<PvPDataProcess>.Instance.RankerInfo == null || MonoSingleton<PvPDataProcess>.Instance.RankerInfo.Count == 0)
		{
			yield break;
		}
		rankerIndex = ranker;
		ColosseoRanking rankerData = MonoSingleton<PvPDataProcess>.Instance.RankerInfo[ranker];
		// A model is loaded only for a positive recommend_unit_id; otherwise the previous model
		// stays on screen.
		if (rankerData.recommend_unit.recommend_unit_id > 0)
		{
			yield return coLoadChar(rankerData.recommend_unit.recommend_unit_id);
		}
		labelRankerName.text = SB.Str(rankerData.name);
		labelRankerUnionName.text = SB.Str(rankerData.union_name);
		labelRankerTotalPower.text = SB.Str(rankerData.total_power);
		labelRankerLevel.text = SB.FormatStr(SystemString.Get("pvp_level_text", false), rankerData.level);
		// Rank 1 selects toggle state 0, rank 2 selects state 1, and so on; the label effect shows
		// only for rank 1.
		toggleRankingLabel.SetToggleState(rankerData.rank - 1);
		goLabelEff.SetActive(rankerData.rank == 1);
		goRankerUnionInfo.SetActive(rankerData.union_name != null && rankerData.union_name.Length > 0);
		// Detail and replay buttons appear only for player_type 0.
		bool isRealPlayer = rankerData.player_type == 0;
		btnRankerDetails.gameObject.SetActive(isRealPlayer);
		btnRankerReplay.gameObject.SetActive(isRealPlayer);
	}

	/// <summary>
	/// Each step waits five seconds, advances and wraps: with three rankers the order is 0, 1, 2,
	/// 0. It then starts a new coroutine for the next step rather than looping, so the chain runs
	/// while coroutines run on this object.
	/// </summary>
	private IEnumerator coRepeatRankerProfile(int ranker)
	{
		yield return new WaitForSeconds(5f);
		ranker++;
		if (ranker >= MonoSingleton<PvPDataProcess>.Instance.RankerInfo.Count)
		{
			ranker = 0;
		}
		yield return coSetRankerData(ranker);
		StartCoroutine(coRepeatRankerProfile(ranker));
	}

	private IEnumerator coLoadChar(int unit_id)
	{
		// The previous model is released and destroyed first, so one ranker model exists at a
		// time.
		if (rankerActor != null)
		{
			rankerActor.Release();
			UnityEngine.Object.Destroy(rankerActor.gameObject);
		}
		GameObject actror_obj = new GameObject("Char3D:" + unit_id);
		UnionActor actor = actror_obj.AddComponent<UnionActor>();
		// The model's UI setup, layers and position are applied only after Initialize has
		// finished.
		yield return actor.Initialize(unit_id);
		actor.SetCharUIScreen(true);
		actor.VisibleLabel(false);
		rankerActor = actor;
		SetLayerArrangeForDetailCharView();
		actor.transform.localPosition = new Vector3(-2.1f, 0.17f, 0f);
	}

	private void SetLayerArrangeForDetailCharView()
	{
		// The bottom camera and goBGRoot are put on the GUI_BOTTOM layer, goBGRoot goes under the
		// bottom UI root, and the camera is switched off and on again.
		GameObjectExtensions.SetLayerRecursively(MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject, "GUI_BOTTOM");
		GameObjectExtensions.SetLayerRecursively(goBGRoot, "GUI_BOTTOM");
		MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Bottom, goBGRoot);
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(false);
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(true);
	}

	private void EventBuyMatchCount(GameObject go)
	{
		UIPopup_PvPBuyMatchCount popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBuyMatchCount>(PopupType.PvPBuyMatchCount, true, false);
		if (popup != null)
		{
			popup.Set(onEventMatch, MonoSingleton<PvPDataProcess>.Instance.MainData.nextRecoveryUsePfCoin);
		}
	}

	private void onEventMatch(int value)
	{
		// Only result 0 buys a point and rebuilds the list; other results do nothing here.
		if (value == 0)
		{
			TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPvpAddColosseoPoint());
			RefreshScreen();
		}
	}

	private void EventRankerReplay(GameObject go)
	{
		// The index is copied when the dialog opens; onReplayOk reads this copy.
		replayRankerIndex = rankerIndex;
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SB.FormatStr(SystemString.Get("msg_ranker_replay_confirm", false), MonoSingleton<PvPDataProcess>.Instance.RankerInfo[replayRankerIndex].name), onReplayOk, null, true);
	}

	private void onReplayOk()
	{
		// The ranker named in the dialog is used, even if the rotation has moved on since it
		// opened.
		int player_id = MonoSingleton<PvPDataProcess>.Instance.RankerInfo[replayRankerIndex].player_id;
		// RankerReplay is passed as the callback, so the replay battle starts once the ranker's
		// latest replay has been fetched.
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPvPPlayerLatestReplay(player_id, RankerReplay));
	}

	private void RankerReplay()
	{
		// BattleProcess gets true here, while a normal battle from PvPBattleReady passes false.
		TransparentLoading.Process(true, MonoSingleton<PvPDataProcess>.Instance.BattleProcess(true));
	}

	private void EventRankerDetails(GameObject go)
	{
		// Uses the ranker on screen at the moment of the tap.
		MonoSingletonDontDestroyed<GD>.Instance.SetProfileScreenString(MonoSingleton<PvPDataProcess>.Instance.RankerInfo[rankerIndex].player_id);
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.PlayerProfile, null);
	}
}
