/*
 * Drives the gacha (summon) screen: it lists the available gachas in a recycled scroll view,
 * builds the top panel and the single and ten-pull buttons for the selected one, and sends summon,
 * reward and ranking requests through APIRequest. OnLoading runs the setup order: fetch gachas
 * (gachaDataList is assigned only in SetGachaMenu), fetch provisions, create the 3D unit camera,
 * then select a gacha. Selecting one goes through SetSelectGachaData, which rebuilds the pick-up
 * tabs and restarts the looping unit showcase, and then SetMenu, which prices and enables the
 * buttons. selectGachaData and menuState are shared by every handler, and OnExit returns pooled
 * icons and destroys the camera and showcase actors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using System.IO;

public class GachaScreen : ScreenBase {
	/// <summary>
	/// Size of both pooled icon arrays; pick-up ids past this many slots are skipped when icons are
	/// placed.
	/// </summary>
	private const int Max_Unit_Count = 5;

	public UIButton btnButton;

	public GameObject goBG;

	public GameObject[] goSubMenu;
	public UILabel[]	labelGachaText;
	public UILabel[]	labelGachaTime;

	public UIToggle[]	togglePickUpMenu;

	public UILabel 		labelBtnGachaDesc;
	public UILabel 		labelBtnGachaConDesc;

	public UIButton		btnGacha;
	public UIButton		btnGachaConsecution;

	public UIButton		btnDetailType1;
	public UIButton		btnDetailType2;
	public UIButton		btnDetailType3;
	public UIButton		btnDetailType4;

	public UILabel		labelDetailType1;
	public UILabel		labelDetailType2;
	public UILabel		labelDetailType3;
	public UILabel		labelDetailType4;

	public UIRecycleScrollView scrollview;

	public GameObject goGachaSingle;
	public GameObject goGachaConsecution;
	public UIStateToggle toggleGachaSingle;
	public UIStateToggle toggleGachaCon;

	public UILabel labelGachaSingleValue;
	public UILabel labelGachaConValue;

	public GameObject[]	goGachaMenuTop;
	public GameObject	goGachaUnitTop;
	public Transform[]	tsmPickUpUnit;

	/// <summary>
	/// Slot i holds the pooled RewardIcon shown under tsmPickUpUnit[i]; the slot index matches the
	/// id's position in pick_up_contents_ids.
	/// </summary>
	private RewardIcon[]	rewardPickUpUnit;
	private GameObject[]	goPickUpUnit;

	public Transform[]	tsmTabMenuIcon;

	/// <summary>
	/// Indexed by pick-up tab toggle index; tab 0 is the general tab, so slot 0 is never filled.
	/// </summary>
	private RewardIcon[]	rewardTabMenuIcon;
	private GameObject[]	goTabMenuIcon;

	/// <summary>
	/// Selected gacha's menu kind; GD.GachaType maps it to the index used for goSubMenu,
	/// goGachaMenuTop, labelGachaText and labelGachaTime.
	/// </summary>
	GachaMenu		menuState;

	public UIRecycleScrollView gachaBoxScrollview;

	public UILabel labelAuctionRanking;
	public UILabel labelAuctionPoint;
	public UILabel labelAuctionRemain;
	public UILabel labelAuctionRewardRemain;
	public UIButton btnRanking;
	public UILabel m_labelRanking;
	public UISlider sliderReward;

	public UILabel labelUnit_Name;
	public UILabel labelUnit_Total;
	public UILabel labelUnit_Health;
	public UILabel labelUnit_Strength;
	public UILabel labelUnit_MagicAtt;
	public UILabel labelUnit_MagicDef;
	public UILabel labelUnit_Agil;
	public UILabel labelUnit_CriticalRate;
	public UILabel labelUnit_Critical;
	public UILabel labelUnit_HitRate;
	public UILabel labelUnit_DodgeRate;

	public UISprite[] sprSkill;

	public UIButton btnUnitDetail;
	public UIStateToggle[]	toggleRarity;

	public GameObject character3DCameraObject { get; set; }
	public UIWidget characterInfoWidget;
	public UIStateToggle characterClassToggle;
	public UILabel characterNameLabel;
	public UILabel characterVoiceLabel;
	public UISprite characterLeftBackground;
	public UISprite characterRightBackground;

	public GameObject goTooltip_Free;
	public GameObject goTooltip_Con;
	public GameObject goTutorialTouch;
	public GameObject goTutorialLock;

	public UIStateToggle toggleGachaBadgeSingle;
	public UIStateToggle toggleGachaBadgeCon;
	public UILabel labelLockTextSingle;
	public UILabel labelLockTextCon;
	public GameObject goLockSingle;
	public GameObject goLockCon;

	public Camera GachaCamera;

	private List<GachaData> gachaDataList;
	/// <summary>
	/// Set to null at the start of each load; every handler that reads it must run after OnLoading
	/// has picked a gacha, or return early as EventGacha does.
	/// </summary>
	private GachaData selectGachaData;

	void Awake()
	{
		btnButton.SetEventOnClick(EventBack);
		btnGacha.SetEventOnClick(EventGacha);
		btnGachaConsecution.SetEventOnClick(EventGachaConsecution);
		for(int i = 0; i < togglePickUpMenu.Length; ++i){
			togglePickUpMenu[i].SetEventOnClick(EventPickUpMenu);
		}

		// Both icon arrays get five slots here, so the release loops in OnExit can run even if no
		// icon was ever placed.
		goPickUpUnit = new GameObject[Max_Unit_Count];
		rewardPickUpUnit = new RewardIcon[Max_Unit_Count];

		goTabMenuIcon = new GameObject[Max_Unit_Count];
		rewardTabMenuIcon = new RewardIcon[Max_Unit_Count];

		btnRanking.SetEventOnClick(EventAuctionRanking);

		btnDetailType1.SetEventOnClick(EventDetailType1);
		btnDetailType2.SetEventOnClick(EventDetailType2);
		btnDetailType3.SetEventOnClick(EventDetailType3);
		btnDetailType4.SetEventOnClick(EventDetailType4);

		GlobalUtils.SetUISound(gameObject);
		btnButton.SoundCancel();
	}

	public override void OnExit()
	{
		// Puts goBG back under this screen, undoing the move to the bottom UI root in
		// SetLayerArrangeForDetailCharView.
		goBG.transform.parent = transform;
		MonoStaticUI<UIStaticHeader>.Instance.goTutorialMyPage.SetActive(false);
		// Icons go back to the UIPool before the scroll views and camera are destroyed.
		ReleasePickUpUnit();
		ReleaseTabMenuIcon();
		if(gachaBoxScrollview != null) gachaBoxScrollview.Destory();
		if(scrollview != null) scrollview.Destory();
		if(character3DCameraObject != null) Destroy(character3DCameraObject);
		character3DCameraObject = null;
		// Stops the showcase loop and destroys its actors; the camera they were parented to was
		// destroyed just above.
		CleanupPickUpShowcase();
		MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(false, Vector3.zero, 300f, 300f);
	}

	private void ReleasePickUpUnit()
	{
		// Each slot is returned to the pool under the RewardIcon key and cleared, so the next fill
		// starts from empty slots.
		for(int i = 0; i < goPickUpUnit.Length; ++i) {
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goPickUpUnit[i], false);
			rewardPickUpUnit[i] = null;
			goPickUpUnit[i] = null;
		}
	}

	private void ReleaseTabMenuIcon()
	{
		// Same as ReleasePickUpUnit, for the tab icons filled by SetPickUpMenu.
		for(int i = 0; i < goTabMenuIcon.Length; ++i) {
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goTabMenuIcon[i], false);
			rewardTabMenuIcon[i] = null;
			goTabMenuIcon[i] = null;
		}
	}

	public override IEnumerator OnLoading()
	{
		yield return new WaitForEndOfFrame();

        selectGachaData = null;
        labelDetailType1.text = SystemString.Get("word_offer_ratio");
		labelDetailType2.text = SystemString.Get("word_goods_law");
		labelDetailType3.text = SystemString.Get("word_bill_payment_law");
		labelDetailType4.text = SystemString.Get("word_warnning");

		int select_gacha_id = 0;
		// select_gacha_id is filled by reference; if it stays 0 the first gacha in the list is
		// selected.
		MonoSingletonDontDestroyed<GD>.Instance.ParseGachaScreenString(ref select_gacha_id);

		// gachaDataList is read after this request completes; it is only assigned in SetGachaMenu.
		yield return TransparentLoading.ProcessAsync(true, MonoSingleton<APIRequest>.Instance.coGachaGetGachaObjects(0, string.Empty));
		// Clears the pick-up tabs and shows the plain background before any gacha is selected.
		SetPickUpMenu(string.Empty);

		SetLayerArrangeForDetailCharView();

		// Removes any showcase left from a previous visit before the camera it used is replaced.
		CleanupPickUpShowcase();

		// The camera must exist before SetSelectGachaData below, because ProcessPickUpShowcase
		// parents each actor under it.
		character3DCameraObject = Instantiate(Resources.Load<GameObject>("UI/Etc/Gacha3DUnitCamera"));
		DontDestroyOnLoad(character3DCameraObject);

		if(gachaDataList != null && gachaDataList.Count > 0)
		{
			selectGachaData = gachaDataList[0];
			m_nSelectMenuIdx = 0;
			// If the requested id is not in the list, the first gacha and index 0 stay selected.
			if(select_gacha_id > 0)
			{
				for (int i = 0; i < gachaDataList.Count; ++i) {
					if(gachaDataList[i].id == select_gacha_id) {
						m_nSelectMenuIdx = i;
						selectGachaData = gachaDataList[i];
						break;
					}
				}
			}
			
			// Provisions are fetched one gacha at a time, and all of them finish before any menu
			// is built.
			for (int i = 0; i < gachaDataList.Count; ++i)
				yield return MonoSingleton<APIRequest>.Instance.coGachaGetProvision(gachaDataList[i].id);

			// Order matters: SetSelectGachaData sets selectGachaData and the pick-up tabs, and
			// SetMenu then reads selectGachaData to price the buttons.
			SetSelectGachaData(selectGachaData);
			menuState = GD.getGachaMenu(selectGachaData);
			SetMenu(menuState);
			int gacha_index = GD.GachaType[menuState];
			// One row per gacha; EventListUpdate fills each row as it is recycled.
			scrollview.Init("UI/Prefab/Scr_GachaMenu", gachaDataList.Count, EventListUpdate, true);
			scrollview.InitPosition();
		}
		
		RefreshScreen();
		// During the gacha tutorial phases, the back button is hidden, the lock overlay is shown
		// and a touch highlight is placed over the summon area.
		if(MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.gacha_scenario || MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.gacha_execute)
        {
            goTutorialTouch.SetActive(true);
            goTooltip_Free.SetActive(false);
            btnButton.SetActive(false);
            MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(469f, -255f, 0f), 400f, 400f);
            goTutorialLock.SetActive(true);
        }
        else if(MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_scenario)
        {
			// In the next quest tutorial phase the highlight points back to the header's my-page
			// button instead.
			MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(-609, 350, 0), 600, 300);
            goTutorialTouch.SetActive(false);
            MonoStaticUI<UIStaticHeader>.Instance.goTutorialMyPage.SetActive(true);
        }
        else
        {   
            goTutorialTouch.SetActive(false);
            btnButton.SetActive(true);
            goTutorialLock.SetActive(false);
        }
	}

	void SetLayerArrangeForDetailCharView()
	{
		// Moves the bottom camera and the background to the GUI_BOTTOM layer and parents the
		// background under the bottom root, so it renders behind the 3D unit view.
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetLayerRecursively("GUI_BOTTOM");
		goBG.SetLayerRecursively("GUI_BOTTOM");
		MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Bottom, goBG);
		
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(false);
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(true);
	}

	void EventBack(GameObject go)
	{
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.MyPage);
	}

	int m_nSelectMenuIdx;
	void onSelectMenu(GachaData data, int _nIndex)
	{
		// Tapping the row that is already selected does nothing, so the menu and showcase are not
		// rebuilt.
		if(m_nSelectMenuIdx == _nIndex)
			return;
		m_nSelectMenuIdx = _nIndex;

		menuState = GD.getGachaMenu(data);
		SetSelectGachaData(data);

		SetMenu(menuState);
	}

	void SetSelectGachaData(GachaData data)
	{
		selectGachaData = data;
		// Rebuilds the pick-up tabs and restarts the showcase for the new gacha's
		// pick_up_contents_ids.
		SetPickUpMenu(selectGachaData.pick_up_contents_ids);
	}

	private void SetMenu(GachaMenu menu)
	{
		menuState = menu;
		
		// Cleared first so a free state from the previously selected gacha never lets EventGacha
		// skip the cost popup.
		m_bIsFree = false;

		int menu_index = GD.GachaType[menu];

		// Hides the unit-stat top panel, so switching gacha always returns to the gacha's own top
		// panel.
		goGachaUnitTop.SetActive(false);

		for(int i = 0; i < goSubMenu.Length; ++i) {
			goSubMenu[i].SetActive(false);
		}
		for(int i = 0; i < goGachaMenuTop.Length; ++i) goGachaMenuTop[i].SetActive(false);
		
		// Only the sub-menu and top panel for this menu kind stay visible.
		goSubMenu[menu_index].SetActive(true);
		goGachaMenuTop[menu_index].SetActive(true);
		
		if(selectGachaData != null) {
			if(menu == GachaMenu.auction) {
                // Stores the gacha id under a per-user local key built from UserID and the gacha
                // id.
                GlobalUtils.SetLocalData(MonoSingleton<AccountManager>.Instance.UserID + "_badge_auction_gacha_" + selectGachaData.id, selectGachaData.id.ToString());
            }

			labelGachaText[menu_index].text = selectGachaData.sales_point_text;

			if(!selectGachaData.finished_at.Contains("2030")) labelGachaTime[menu_index].text = selectGachaData.started_at + "~" + selectGachaData.finished_at;
			else labelGachaTime[menu_index].text = string.Empty;

			/// 연속소환 보유자원 텍스트 색상 변경 
			
			if(selectGachaData.is_continuous_only == 1)
			{
				goGachaSingle.SetActive(false);
			}
			else
			{
				goGachaSingle.SetActive(true);
			}

			// Toggle index 1 means the cost is checked against Gold; any other index checks
			// Cash_All.
			int single_token_toggle_idx = MonoSingletonDontDestroyed<GD>.Instance.GetTokenToggleIndex(selectGachaData.use_item_id);
			long singleSrcCost = 0;
			if(single_token_toggle_idx == 1)
			{
				singleSrcCost = MonoSingleton<AccountManager>.Instance.Gold;
			}
			else
			{
				singleSrcCost = MonoSingleton<AccountManager>.Instance.Cash_All;
			}
			
			
			toggleGachaSingle.SetToggleState(single_token_toggle_idx);
			
			// Color tag precedence: a discount sets one color tag, and an unaffordable ten-pull
			// overwrites it with the red tag, so affordability wins.
			bool isDiscount = (selectGachaData.continuous_discount_rate > 0);
			string strColor = string.Empty;
			if(isDiscount) strColor = "[f6f21b]";
			
			// Example: use_amount 300 with a 10% discount gives 3000 * 0.9 = 2700, so a Gold
			// balance of 2699 disables the ten-pull button.
			float conGachaAmount = getConGachaAmoutDiscount();
			bool btn_con_enable = singleSrcCost >= conGachaAmount;
			if(!btn_con_enable)
			{
				strColor = "[EE5151]";
			}
			
			labelGachaConValue.text = strColor + SB.NumberStr(conGachaAmount);
			
			toggleGachaCon.SetToggleState(single_token_toggle_idx);
			NGUIExtensions.SetEnable(btnGachaConsecution, btn_con_enable);
	
			goTooltip_Free.SetActive(true);
			goTooltip_Con.SetActive(false);
	
			//Kill any free remaining time routine
			if(this.coFreeRaminTime != null)
			{
				StopCoroutine(this.coFreeRaminTime);
				this.coFreeRaminTime = null;
			}
	
			//check if there are any more free count
			if(selectGachaData.free_num > 0)
			{
				Debug.Log("Current:" + MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime);
				Debug.Log("Gacha Free Time:" + selectGachaData.free_cool_time);
				// A non-empty cool time starts the countdown, which marks the gacha free once
				// server time reaches it; an empty cool time makes it free immediately.
				if(selectGachaData.free_cool_time.Length > 0)
				{
					// DateTime.Parse throws on text it cannot read, which would abort the rest of
					// SetMenu.
					DateTime dateFreeCoolTime = DateTime.Parse(selectGachaData.free_cool_time);
					this.coFreeRaminTime = StartCoroutine(coFreeRemainTime(dateFreeCoolTime));
				}
				else
				{
					m_bIsFree = true;
					string gacha_desc = SB.FormatStr(SystemString.Get("label_free_gacha_tooltip"), selectGachaData.free_num, selectGachaData.daily_free_count);

					labelBtnGachaDesc.text = gacha_desc;
					labelGachaSingleValue.text = SystemString.Get("word_free");
					btnGacha.SetEnable(true);
				}
			}
			else
			{
				//Ok if this gacha has no free summon
				//Set the label desc to free summon desc	
				string gacha_desc = SB.FormatStr(SystemString.Get("label_free_gacha_tooltip"), selectGachaData.free_num, selectGachaData.daily_free_count);
				labelBtnGachaDesc.text = gacha_desc;
	
				//..then disable the tooltip
				goTooltip_Free.SetActive(false);
				// With no free pulls left, the single button is enabled only if the balance covers
				// one use_amount.
				btn_con_enable = singleSrcCost >= selectGachaData.use_amount;

				if(btn_con_enable)
				{
					labelGachaSingleValue.text = SB.NumberStr(selectGachaData.use_amount);
					btnGacha.SetEnable(true);
				}
				else
				{
					labelGachaSingleValue.text = SB.Str("[EE5151]", SB.NumberStr(selectGachaData.use_amount));
					btnGacha.SetEnable(false);
				}
			}

			labelBtnGachaConDesc.text = selectGachaData.sales_point_text;

			// The box list is torn down for every menu kind and rebuilt below only for auction.
			if(gachaBoxScrollview != null) gachaBoxScrollview.Destory();

			if(menuState == GachaMenu.pickup)
			{
				ReleasePickUpUnit();
				// Entries are placed by their position in the comma list: empty entries leave
				// their slot empty, and any entry at position 5 or later is skipped.
				if(selectGachaData.pick_up_contents_ids.Length > 0) {
					string[] pickupIndex = selectGachaData.pick_up_contents_ids.Split(',');

					for(int i = 0; i < pickupIndex.Length; ++i) {
						if(pickupIndex[i].Length == 0) continue;
						if(i >= Max_Unit_Count) continue;

						int unit_id = System.Convert.ToInt32(pickupIndex[i]);

						if(unit_id > 0) {
							goPickUpUnit[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmPickUpUnit[i]);
							rewardPickUpUnit[i] = goPickUpUnit[i].GetComponent<RewardIcon>();
							if(rewardPickUpUnit[i] != null)
							{
								// The unit's gacha data comes from GachaDataProcess for this
								// gacha, so the icon opens the detail popup for that entry when
								// tapped.
								GachaResult gr = MonoSingleton<GachaDataProcess>.Instance.getData(selectGachaData.id);
								GachaUnit gachaUnit = gr.unit.Find(x => x.unit_id == unit_id);
								rewardPickUpUnit[i].SetUnit(gachaUnit, 1, EventSelectUnitIcon);
								rewardPickUpUnit[i].SetDisableItemCount();
							}
						}
					}
				}

				bool freeCheck = MonoSingleton<GachaDataProcess>.Instance.IsFreeCheck(selectGachaData);

				toggleGachaBadgeSingle.SetToggleState((!freeCheck) ? 0 : 1);

				// A positive result shows the lock overlays on both buttons and puts the number
				// into the label_menu_unlock text.
				int lock_check = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.gacha_pickup));
				goLockSingle.SetActive((lock_check > 0));
				goLockCon.SetActive((lock_check > 0));
                if (lock_check > 0)
                    labelLockTextCon.text = labelLockTextSingle.text = SB.FormatStr(SystemString.Get("label_menu_unlock"), lock_check);
			}
			else if(menuState == GachaMenu.auction)
			{
				SetAuctionInfo();
				gachaBoxScrollview.Init("UI/Prefab/Scr_GachaBox", selectGachaData.missionList.Count, EventListGachaBoxUpdate, true);
				gachaBoxScrollview.InitPosition();

				// The badge state arrives through the callback after the header's badge request
				// finishes, not during this call.
				TransparentLoading.Process(false, MonoStaticUI<UIStaticHeader>.Instance.coUpdateBadgeData(
					delegate(Home_Badge.Data obj)
					{
						toggleGachaBadgeSingle.SetToggleState((!obj.auctionGachaBadge) ? 0 : 1);
					}));

				int lock_check = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.gacha_featured));
				goLockSingle.SetActive((lock_check > 0));
				goLockCon.SetActive((lock_check > 0));
                if (lock_check > 0)
                    labelLockTextCon.text = labelLockTextSingle.text = SB.FormatStr(SystemString.Get("label_menu_unlock"), lock_check);
			}
			else
			{
				bool freeCheck = MonoSingleton<GachaDataProcess>.Instance.IsFreeCheck(selectGachaData);

				toggleGachaBadgeSingle.SetToggleState((!freeCheck) ? 0 : 1);
				goLockSingle.SetActive(false);
				goLockCon.SetActive(false);
			}
		}
	}

	public bool m_bIsFree;
	Coroutine coFreeRaminTime;
	/// <summary>
	/// Twice a second, recomputes the time left until dateFreeCoolTime, and rewrites the
	/// description and the single-pull price and enable state from the current balance.
	/// </summary>
	IEnumerator coFreeRemainTime(DateTime dateFreeCoolTime)
	{
		string gacha_desc = null;
		while(true)
		{
			// The loop ends as soon as the cool time is at or before server time; if it already
			// is, the free state is set at once.
			int nCheck = DateTime.Compare(dateFreeCoolTime, MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime);

			if(nCheck <= 0)
				break;

			TimeSpan span = dateFreeCoolTime - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
			// Days are folded into the hours, so 1 day 3 h 5 m 9 s shows as 27:05:09.
			int nHour = 24 * span.Days + span.Hours;

			//Refresh Remaining time
			gacha_desc = SB.FormatStr(SystemString.Get("label_free_gacha_tooltip"), selectGachaData.free_num, selectGachaData.daily_free_count);
			gacha_desc += "\n";
			gacha_desc += SB.FormatStr(SystemString.Get("label_gacha_remain_time"), string.Format("{0}:{1}:{2}", nHour.ToString("00"),
					span.Minutes.ToString("00"), span.Seconds.ToString("00")));

			int tokenType = MonoSingletonDontDestroyed<GD>.Instance.GetTokenToggleIndex(selectGachaData.use_item_id);

			long srcCost = 0;
			if(tokenType == 1)
				srcCost = MonoSingleton<AccountManager>.Instance.Gold;
			else
				srcCost = MonoSingleton<AccountManager>.Instance.Cash_All;

			bool btnenable = srcCost >= selectGachaData.use_amount;

			labelBtnGachaDesc.text = gacha_desc;

			if(btnenable) {
				labelGachaSingleValue.text = SB.NumberStr(selectGachaData.use_amount);
				btnGacha.SetEnable(true);
			} else {
				labelGachaSingleValue.text = SB.Str("[EE5151]", SB.NumberStr(selectGachaData.use_amount));
				btnGacha.SetEnable(false);
			}

			yield return new WaitForSeconds(0.5f);
		}

		// After the countdown the single pull becomes free, and EventGacha will execute it without
		// the cost popup.
		this.m_bIsFree = true;
		gacha_desc = SB.FormatStr(SystemString.Get("label_free_gacha_tooltip"), selectGachaData.free_num, selectGachaData.daily_free_count);
		labelBtnGachaDesc.text = gacha_desc;
		labelGachaSingleValue.text = SystemString.Get("word_free");
		btnGacha.SetEnable(true);
	}

	float getConGachaAmoutDiscount()
	{
		// Ten times the single cost, scaled by (100 - discount rate)%; for example 150 with rate
		// 20 gives 1500 * 0.8 = 1200.
		float conAmount = (selectGachaData.use_amount * 10) * ((float)(100 - selectGachaData.continuous_discount_rate) * 0.01f);
		return conAmount;
	}

	void EventSelectUnitIcon(GachaUnit _cUnit)
    {
        UIPopup_UnitDetail Popup_UnitDetails = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_UnitDetail>(PopupType.UnitDetail, true, false);
		if(Popup_UnitDetails != null)
		{
			Popup_UnitDetails.Set(_cUnit, Singleton<TableManager>.Instance.MaxPlayerLevel);
		}
	}

	void EventGachaConsecution(GameObject go) 
	{
        //Return on input if in tutorial and is not on tutorial gacha phase
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete && MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.gacha_scenario && MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.gacha_execute)
            return;
		if(selectGachaData == null) return;
        //Open Summon Check Popup
		UIPopup_GachaSummonCheck popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_GachaSummonCheck>(PopupType.SummonCheck, true, false);
		if (popup != null) {
			// The discounted float cost is truncated to int for the popup; the popup calls
			// cbGachaSummon when confirmed.
			popup.Set(10, selectGachaData.use_item_id, (int)getConGachaAmoutDiscount(), this.cbGachaSummon);
		}
	}

	void cbGachaSummon(int _nValue)
	{
		// Executes the selected gacha with the count the confirmation popup hands back.
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coGachaExecute(selectGachaData.id, _nValue));
	}

	void EventGacha(GameObject go)
	{
        //Return on input if in tutorial and is not on tutorial gacha phase
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete && MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.gacha_scenario && MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.gacha_execute)
            return;
        
		if(selectGachaData == null) return;
        //Check free again just to be sure
		if (m_bIsFree == true)
			TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coGachaExecute(selectGachaData.id, 1));
        else
		{
			UIPopup_GachaSummonCheck popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_GachaSummonCheck>(PopupType.SummonCheck, true, false);
            if (popup != null)
            {
                popup.Set(1, selectGachaData.use_item_id, selectGachaData.use_amount, this.cbGachaSummon);
            }
		}
	}

	/************************************************menu ************************************************/
	void EventListUpdate(GameObject go, int index)
	{
		UIScr_GachaMenu scr = go.GetComponent<UIScr_GachaMenu>();
		if(scr != null) {
			// Each recycled row gets its gacha, the selection callback and its index, and
			// highlights whichever index is currently selected.
			scr.Set(gachaDataList[index], onSelectMenu, index);
			scr.SetSelect(m_nSelectMenuIdx);
		}
	}

	void EventListGachaBoxUpdate(GameObject go, int index)
	{
		UIScr_GachaBox scr = go.GetComponent<UIScr_GachaBox>();
		// Rows map one-to-one to selectGachaData.missionList; tapping one claims that mission's
		// reward.
		if(scr != null) scr.Set(selectGachaData.missionList[index], onSelectGacha);
	}

	void onSelectGacha(PlayerMissionData data)
	{
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coGachaReceiveReward(selectGachaData.id, data.mission_id));
	}

	/************************************************network ************************************************/
	public void SetGachaMenu(List<GachaData> list)
	{
		// Replaces the list, then points selectGachaData at the new object with the same id so
		// later reads see fresh values; if no id matches, the old object is kept.
		gachaDataList = list;

		if(selectGachaData == null) return;

		for(int i = 0; i < gachaDataList.Count; ++i) {
			if(gachaDataList[i].id == selectGachaData.id) {
				selectGachaData = gachaDataList[i];
			}
		}
	}

	public void RefreshScreen()
	{
		MonoStaticUI<UIStaticHeader>.Instance.Refresh();

		// The auction box list and progress are refreshed only when the auction menu is showing.
		if(menuState == GachaMenu.auction) {
			gachaBoxScrollview.RefreshItems();
			SetAuctionInfo();
		}
	}

	public void SetAuctionInfo()
	{
		// remain is how much rank_value must still rise to reach the first unmet mission
		// threshold, and the slider advances 0.1 for each mission already reached.
		labelAuctionRanking.text		= SB.Str(selectGachaData.rank);
		labelAuctionPoint.text			= SB.Str(selectGachaData.rank_value);
		labelAuctionRemain.text			= SB.Str(selectGachaData.next_rank_value);
		m_labelRanking.text				= SystemString.Get("word_reward");

		int remain = 0;
		bool bFind = false;

		int max_mission_value = 0;

		PlayerMissionData rewardMission = null;

		float rate = 0.0f;
		// Missions are read in list order, and the first unmet threshold stops the progress count.
		// Example: thresholds 100, 200 and 300 with rank_value 150 give 0.1 for the first, then
		// 0.1 * 150/200 = 0.075, so the slider shows 0.175 and remain is 50.
		for(int i = 0; i < selectGachaData.missionList.Count; ++i){
			master_missionRow mission = Singleton<TableManager>.Instance.missionList.GetRow(selectGachaData.missionList[i].mission_id);
			// Missions missing from the master table add nothing to the slider.
			if(mission == null) continue;

			if(max_mission_value < selectGachaData.missionList[i].threshold_number) {
				max_mission_value = selectGachaData.missionList[i].threshold_number;
				rewardMission = selectGachaData.missionList[i];
			}
			
			if(!bFind){
				if(selectGachaData.rank_value < mission.threshold_number){
					remain = mission.threshold_number - selectGachaData.rank_value;
					bFind = true;

					float prev_rate = (float)selectGachaData.rank_value / (float)mission.threshold_number;
					rate += 0.1f * prev_rate;

					Debug.Log(rate + " : " + prev_rate + " : " + selectGachaData.rank_value + " : " + mission.threshold_number); 
				} else {
					rate += 0.1f;
					Debug.Log(rate);
				}
			}
		}

		Debug.Log(rate);
		sliderReward.value = rate;
		labelAuctionRewardRemain.text = SB.Str(remain);
	}

	void SetPickUpMenu(string pickup_units)
	{
		for(int i = 0; i < togglePickUpMenu.Length; ++i) {
			togglePickUpMenu[i].value = false;
			togglePickUpMenu[i].SetActive(false);
		}

		// Any running showcase is stopped before the tabs are rebuilt, so only one loop ever
		// drives the actors and video.
		CleanupPickUpShowcase();

		if(pickup_units.Length > 0) {
			ReleaseTabMenuIcon();
			pickUpUnitIds.Clear();

			// Tab 0 is the general tab; unit tabs start at index 1, and pickUpUnitIds[n] belongs
			// to tab n + 1, which SetPickUpMenuTop relies on.
			togglePickUpMenu[0].SetActive(true);

			int toggleIndex = 1;
			string[] pickupIndex = pickup_units.Split(',');
			for(int i = 0; i < pickupIndex.Length; ++i) 
			{
				if(pickupIndex[i].Length == 0) continue;

				// Ids beyond the number of tab toggles are dropped, and they do not appear in the
				// showcase either.
				if(togglePickUpMenu.Length <= toggleIndex) continue;

				int unit_id = System.Convert.ToInt32(pickupIndex[i]);
				togglePickUpMenu[toggleIndex].SetActive(true);

				pickUpUnitIds.Add(unit_id);

				if(unit_id > 0) {
					goTabMenuIcon[toggleIndex] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmTabMenuIcon[toggleIndex]);
					rewardTabMenuIcon[toggleIndex] = goTabMenuIcon[toggleIndex].GetComponent<RewardIcon>();
					if(rewardTabMenuIcon[toggleIndex] != null) {
						rewardTabMenuIcon[toggleIndex].SetUnit(unit_id, 1);
						rewardTabMenuIcon[toggleIndex].SetDisableItemCount();
					}
				}
				++toggleIndex;
			}
			
			if(videoPlayer != null) {
				videoPlayer.Stop();
			}
			// The showcase cycles through the ids in tab order.
			pickUpShowcaseCoroutine = StartCoroutine(ProcessPickUpShowcase(pickUpUnitIds.ToArray()));
		} else {
			if(videoPlayer != null) {
				videoPlayer.Stop();
			}
			// Without pick-up units the video camera is hidden and the static background is shown.
			GachaCamera.gameObject.SetActive(false);
			goBG.SetActive(true);
		}

		// Selecting tab 0 makes the screen open on the gacha's own top panel.
		togglePickUpMenu[0].value = true;
	}


    IEnumerator coLoadGachaMovie(int unit_id)
    {
        int ret = 0;

        // The movie URL is BaseURL + gachamovie/<unit id>.mp4, cached in
        // persistentDataPath/gachamovie/ under the same file name.
        string fullfilepath = SB.Str(MonoSingletonDontDestroyed<ResourceManager>.Instance.BaseURL, "gachamovie/", unit_id, ".mp4");
        string filename = Path.GetFileName(fullfilepath);
        Debug.Log(fullfilepath);
        
        string localFilePath = SB.Str(Application.persistentDataPath, "/gachamovie/", filename);
        string downloadProgress = string.Empty;

        // A cached file is never downloaded again; while downloading, the loading overlay shows
        // the name and percent, for example 12345.mp4... 42%.
        if (!File.Exists(localFilePath))
        {
            using (var req = UnityEngine.Networking.UnityWebRequest.Get(fullfilepath))
            {
                req.Send();
                while (req.isDone == false)
                {
                    downloadProgress = string.Format("{0}... {1}%", filename, Mathf.FloorToInt(req.downloadProgress*100));
                    TransparentLoading.SetStatusText(downloadProgress);
                    yield return null;
                }

                // On failure nothing is written, so coPlayGachaMovie later finds no file and the
                // showcase falls back to the background.
                if (!Singleton<GlobalUtils>.Instance.IsFailedRequest(req))
                {
                    if (!Directory.Exists(Application.persistentDataPath + "/gachamovie/"))
                        Directory.CreateDirectory(Application.persistentDataPath + "/gachamovie/");

                    FileStream fileStream = new FileStream(SB.Str(localFilePath), FileMode.Create);
                    fileStream.Write(req.downloadHandler.data, 0, (int)req.downloadedBytes);
                    fileStream.Close();
                }
                else
                {
                    ret = 1;
                }
            }
            
        }
        else
        {
            Debug.Log(SB.Str("Already exist:", localFilePath));
        }
    }

    IEnumerator coPlayGachaMovie(int unit_id, Action<int> cbEnd)
    {
        int ret = 0;

        string fullfilepath = SB.Str( MonoSingletonDontDestroyed<ResourceManager>.Instance.BaseURL, "gachamovie/", unit_id, ".mp4");
        string filename = Path.GetFileName(fullfilepath);
        Debug.Log(fullfilepath);

        string localFilePath = SB.Str(Application.persistentDataPath, "/gachamovie/", filename);

        // Only the local cache is checked; a missing file reports 1 to cbEnd at once, without
        // touching the player.
        if (!File.Exists(localFilePath))
        {
            ret = 1;
        }
        else
        {
            Debug.Log(SB.Str("Already exist:", localFilePath));
        }

        if (ret == 1)
        {
            if(cbEnd != null) cbEnd(ret);
            yield break;
        }

        // One VideoPlayer is created on first use and reused afterwards; it renders into
        // GachaCamera's target texture.
        if(videoPlayer == null) {
            yield return new WaitForEndOfFrame();
            GameObject videoObject = new GameObject();
            videoPlayer = videoObject.AddComponent<VideoPlayer>();
            videoPlayer.isLooping = false;
            videoPlayer.renderMode = VideoRenderMode.RenderTexture;
            videoPlayer.targetTexture = GachaCamera.targetTexture;

            videoPlayer.waitForFirstFrame = true;
            videoPlayer.url = SB.Str("file://", localFilePath);
            videoPlayer.Prepare();

            // Waits for Prepare to finish before Play, so playback starts from a loaded first
            // frame.
            while (!videoPlayer.isPrepared)
                yield return 0;
            videoPlayer.Play();
        }
        else
        {
            videoPlayer.url = SB.Str("file://", localFilePath);
            videoPlayer.Prepare();
            while (!videoPlayer.isPrepared)
                yield return 0;
            videoPlayer.Play();
        }

        if(cbEnd != null) cbEnd(ret);
    }

    IEnumerator ProcessPickUpShowcase(int[] indexes)
	{
		// The info widget's resting position is captured once, so every slide in and out uses the
		// same y and z.
		Vector3 originalPosition = characterInfoWidget.transform.localPosition;
		
		pickUpActors = new Actor[indexes.Length];
		
		// Actors load one after another under the loading overlay, start hidden, and each unit's
		// movie download follows its actor load.
		for(int i = 0; i < indexes.Length; ++i)
		{
			GameObject gameObject = new GameObject();
			master_unit_rscRow resourceRow = Singleton<TableManager>.Instance.unit_rscList.GetRow(indexes[i]);
			gameObject.transform.SetParent(character3DCameraObject.transform, false);
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.layer = LayerMask.NameToLayer("CHARUI3D");
			
			pickUpActors[i] = gameObject.AddComponent<Actor>();
			yield return TransparentLoading.ProcessAsync(true, pickUpActors[i].LoadAsync(resourceRow, 0, 0.002f));

			pickUpActors[i].gameObject.SetActive(false);

			yield return TransparentLoading.ProcessAsync(true, this.coLoadGachaMovie(indexes[i]));
		}
		
		yield return null;
		// With no ids there is nothing to show, so the loop below never starts.
		if(indexes.Length == 0) yield break;

		characterInfoWidget.gameObject.SetActive(true);
		characterInfoWidget.alpha = 0.0f;
		
		// Loops with no end; it runs until CleanupPickUpShowcase stops it. Each unit takes about
		// 6.6 s (0.2 + 0.45 + 5.5 + 0.45), plus 4 s when its movie plays.
		while(true)
		{
			for(int i = 0; i < indexes.Length; ++i)
			{
				bool bLoadMovie = true;
				//Wait for Gacha Movie to Load
				yield return coPlayGachaMovie(indexes[i], x=> bLoadMovie = x == 0 ? true : false);
				// If the cached movie played, the background is hidden and the video camera shows
				// it for 4 s; otherwise the background stays and the unit is shown at once.
				if(bLoadMovie)
				{
					//Hide Picked Up Sprite and
					goBG.SetActive(false);
					//Play Gacha Movie
					GachaCamera.gameObject.SetActive(true);
					yield return new WaitForSeconds(4f);
				}
				else
				{
					//Show Picked up sprite since we ain't using any of that movie then
					goBG.SetActive(true);
					GachaCamera.gameObject.SetActive(false);
				}

				master_unitRow unitData = Singleton<TableManager>.Instance.unitList.GetRow(indexes[i]);
				
				// class_id starts at 1 while toggle states start at 0, so class 1 uses state 0.
				characterClassToggle.SetToggleState(unitData.class_id - 1);
				characterNameLabel.text = unitData.name_ja;
				characterVoiceLabel.text = unitData.character_voice;
				
				yield return new WaitForSeconds(0.2f);
				
				pickUpActors[i].gameObject.SetActive(true);
				
				// Plays the key motion, then queues the battle idle animation to follow it.
				pickUpActors[i].Play(Actor.AnimationType.Key_Motion);
				pickUpActors[i].PlayQueued(Actor.AnimationType.BattleIdle);
				
				characterLeftBackground.gameObject.SetActive(true);
				characterRightBackground.gameObject.SetActive(true);
				
				// The fade-in runs on the widget's own coroutine over 0.45 s, eased with OutQuad,
				// sliding the info from x = -20 and the side panels from ±400 to their rest
				// positions.
				characterInfoWidget.StartCoroutine(GlobalUtils.ProcessDelta(0.45f, delta => {
					float delta_curve = Ease.OutQuad(delta);
					float reverse_delta = 1.0f - delta_curve;
					
					characterInfoWidget.alpha = delta;
					characterInfoWidget.transform.localPosition = new Vector3(-20.0f * (reverse_delta), originalPosition.y, originalPosition.z);
					
					characterLeftBackground.alpha = delta;
					characterLeftBackground.transform.localPosition = new Vector3(-400.0f * (reverse_delta), 0.0f, 0.0f);
					
					characterRightBackground.alpha = delta;
					characterRightBackground.transform.localPosition = new Vector3(400.0f * (reverse_delta), 0.0f, 0.0f);
				}));
				
				yield return new WaitForSeconds(5.5f);

				// The fade-out is awaited, using InQuad, before the actor and side panels are
				// hidden and the next unit starts.
				yield return GlobalUtils.ProcessDelta(0.45f, delta => {float delta_curve = Ease.InQuad(delta);
					
					characterInfoWidget.alpha = (1.0f - delta);
					characterInfoWidget.transform.localPosition = new Vector3(20.0f * (delta_curve), originalPosition.y, originalPosition.z);
					
					characterLeftBackground.alpha = (1.0f - delta);
					characterLeftBackground.transform.localPosition = new Vector3(-400.0f * (delta_curve), 0.0f, 0.0f);
					
					characterRightBackground.alpha = (1.0f - delta);
					characterRightBackground.transform.localPosition = new Vector3(400.0f * (delta_curve), 0.0f, 0.0f);
				});
				
				characterLeftBackground.gameObject.SetActive(false);
				characterRightBackground.gameObject.SetActive(false);
				
				pickUpActors[i].gameObject.SetActive(false);
			}
		}
	}
	
	void CleanupPickUpShowcase()
	{
		// Stops the loop before its actors are destroyed, so it never touches a destroyed actor.
		if(pickUpShowcaseCoroutine != null)
		{
			StopCoroutine(pickUpShowcaseCoroutine);
			pickUpShowcaseCoroutine = null;
		}
		
		if(pickUpActors != null)
		{
			for(int i = 0; i < pickUpActors.Length; ++i)
			{
				if(pickUpActors[i] == null)
					continue;
				
				pickUpActors[i].Release();
				Destroy(pickUpActors[i].gameObject);
			}
			
			pickUpActors = null;
		}

		// Hides the info widget and side panels, which the loop may have left visible partway
		// through.
		characterInfoWidget.gameObject.SetActive(false);
		characterLeftBackground.gameObject.SetActive(false);
		characterRightBackground.gameObject.SetActive(false);
	}

	/// <summary>
	/// Handle used to stop the running showcase; at most one is kept.
	/// </summary>
	private Coroutine pickUpShowcaseCoroutine;
	private Actor[] pickUpActors;
	/// <summary>
	/// Created on first playback and reused for every later movie.
	/// </summary>
	private VideoPlayer videoPlayer;

	void EventPickUpMenu(GameObject go)
	{
		for(int i = 0; i < togglePickUpMenu.Length; ++i) {
			// Finds which tab was tapped by matching its GameObject, then shows that tab's panel.
			if(togglePickUpMenu[i].gameObject == go) {
				SetPickUpMenuTop(i);
				break;
			}
		}
	}

	/// <summary>
	/// Unit ids in tab order, filled by SetPickUpMenu; entry n belongs to tab n + 1.
	/// </summary>
	private List<int>	pickUpUnitIds = new List<int>();
	private void SetPickUpMenuTop(int index)
	{
		// Index 0 restores the gacha's top panel; any higher index replaces it with the base stats
		// of pickUpUnitIds[index - 1].
		if(index > 0) {
			int menu_index = GD.GachaType[menuState];
			goGachaMenuTop[menu_index].SetActive(false);
			goGachaUnitTop.SetActive(true);

			master_unitRow unitTable = Singleton<TableManager>.Instance.unitList.GetRow(pickUpUnitIds[index - 1]);
			if(unitTable != null) {
				labelUnit_Health.text		= SB.Str(unitTable.base_health);
				labelUnit_HitRate.text		= SB.Str(unitTable.base_hit);
				labelUnit_MagicAtt.text		= SB.Str(unitTable.base_magical_attack);
				labelUnit_MagicDef.text		= SB.Str(unitTable.base_magical_defence);
				labelUnit_Name.text			= SB.Str(unitTable.name_ja);
				labelUnit_Strength.text		= SB.Str(unitTable.base_strength);
				// The total shown is always 0.
				labelUnit_Total.text		= "0";
				labelUnit_DodgeRate.text	= SB.Str(unitTable.base_evade);
				labelUnit_Critical.text		= SB.Str(unitTable.base_critical_damage_rate);
				labelUnit_CriticalRate.text	= SB.Str(unitTable.base_critical_hit_rate);
				labelUnit_Agil.text			= SB.Str(unitTable.base_agility);

				for(int i=0;i<toggleRarity.Length;++i){
					toggleRarity[i].SetActive(false);
				}

				int nextGradeIdx = 0;

		
				if(nextGradeIdx < 0) nextGradeIdx = 0;

				// Only the first rarity toggle is shown, and it is set from the unit's initial
				// grade (grade_number 1 is state 0).
				toggleRarity[nextGradeIdx].SetActive(true);
				master_gradeRow gradeTable = Singleton<TableManager>.Instance.gradeList.GetRow(unitTable.initial_grade);

				if(gradeTable != null) {
					toggleRarity[nextGradeIdx].SetToggleState(gradeTable.grade_number - 1);
				}


				for(int i=0; i < sprSkill.Length; ++i){
					sprSkill[i].SetActive(false);
				}

				// Skill slot 0 holds the mystery skill icon, and slots 1 and up hold the unit's
				// mystique skills in list order.
				if(unitTable.mystery_skill_id > 0) {
					sprSkill[0].SetActive(true);
					sprSkill[0].spriteName = Singleton<TableManager>.Instance.skillList.GetRow(unitTable.mystery_skill_id).icon;
				}

				List<master_unit_mystiqueRow> list = null;
				if(Singleton<TableManager>.Instance.unit_mystiqueDictionary.TryGetValue(unitTable.id, out list)) {
					for(int i = 0; i < list.Count; ++i) {
						sprSkill[1 + i].SetActive(true);
						sprSkill[1 + i].spriteName = Singleton<TableManager>.Instance.skillList.GetRow(list[i].skill_id).icon;
					}
				}
			}

		} else {
			int menu_index = GD.GachaType[menuState];
			goGachaMenuTop[menu_index].SetActive(true);
			goGachaUnitTop.SetActive(false);
		}
	}

	void EventAuctionRanking(GameObject go) {
        TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coRankGetList(4, selectGachaData.id));
	}

	void EventDetailType1(GameObject _go)
	{
        // The probability popup opens only after the tutorial is complete, and the current menu
        // kind is stored in objMenuSend as an int first.
        if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
            return;

        MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = (int)menuState;
		UIPopup_GachaProbability gachaProbability = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_GachaProbability>(PopupType.GachaProbability, true, false);
		if(gachaProbability != null) gachaProbability.Set(selectGachaData.id);
	}

	void EventDetailType2(GameObject _go)
	{
		GLink.sharedInstance().executeArticle(102);
	}

	void EventDetailType3(GameObject _go)
	{
		GLink.sharedInstance().executeArticle(103);
	}

	void EventDetailType4(GameObject _go)
	{
        GLink.sharedInstance().executeArticle(108);
    }
}
