/*
 * Shows the player's party deck for a quest or PvP battle and lets the player edit it by tapping
 * owned characters in a recycled scroll list or the icons already in the deck's five slots.
 * OnEnter reads the deck type, list mode and quest index from GD, copies the owned-character list
 * and builds the deck view through SetDeck. Each edit builds a five-entry PlayerUnit array and
 * passes it to setDeckUnitChange, which writes it into the PlayerDeck, stores it through
 * AccountManager and rebuilds the screen. Party rules keyed by QuestIndex can mark units as not
 * allowed or force-joined, and CheckForceJoinUnit inserts missing forced units on every rebuild.
 * Tutorial phases block or redirect most handlers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DeckArrangeScreen : ScreenBase
{
	/// <summary>
	/// Number of deck slots; the slot arrays, the deck loops and the five-field
	/// "{0},{1},{2},{3},{4}" strings all depend on this being 5.
	/// </summary>
	const int MaxCharCount = 5;
	
	public GameObject goTotalPower;
	public UILabel labelTotalPower;
	public UILabel labelPvPTotalPower;
	public UILabel labelPvPUserName;
	public UILabel labelPvPRank;
	
	/// <summary>
	/// One parent transform per deck slot, indexed like the slots; SetDeck places slot i's pooled
	/// icon under TransDeckUnit[i].
	/// </summary>
	public Transform[] TransDeckUnit = null;

	/// <summary>
	/// Slot-indexed pooled icon objects and their components, kept parallel; a null entry means
	/// that slot is empty.
	/// </summary>
	private GameObject[] goCharIcon = null;
	private CharIcon_Deck[] CharIcon = null;

	public UIButton btnArrange = null;
	public GameObject goCharSelectList = null;
	public UIButton btnSelectCharClose = null;
	public UIButton btnRecommend = null;
	public UIButton btnEquip = null;
	public UILabel labelBtnRecommend;
	
	public UIRecycleScrollView scrollview;
	
	public GameObject goTutorialArrange = null;
	public GameObject goTutorialUnit = null;

	public UIButton[] btnEmptySlot;

	public GameObject goQuest;
	public GameObject goPvp;
	public GameObject goLimitedLabel;
	public UILabel labelLimitedLable;
	public UILabel labelDeckMessage;

	public GameObject goTutorialArrangePoint = null;

	public UIStateToggle toggleEquipPossible = null;
	public GameObject goEquipLock = null;
	public UILabel labelEquipLock = null;

	/// <summary>
	/// Working copy of the owned characters, also used as the scroll list's data source, so scroll
	/// index n shows sortedCharList[n].
	/// </summary>
	List<UnitData> sortedCharList = null;
	/// <summary>
	/// Unit to swap in when a deck icon is tapped; every path shown here resets it to null before
	/// use.
	/// </summary>
	UnitData selectedUnitData = null;
	int currentDeckType = 0;
	/// <summary>
	/// Key into the party-rule table; all rule checks look up rules under this value, and the
	/// limited-rule label is only built when it is above 0.
	/// </summary>
	int QuestIndex;

	/// <summary>
	/// Creates the slot arrays and wires button handlers once; every empty-slot button shares
	/// EventEmptySlot, so the slot that was tapped is not tracked.
	/// </summary>
	void Awake()
	{
		goCharIcon = new GameObject[MaxCharCount];
		CharIcon = new CharIcon_Deck[MaxCharCount];
		
		NGUIExtensions.SetEventOnClick(btnArrange, EventArrange);
		NGUIExtensions.SetEventOnClick(btnSelectCharClose, EventSelectCharClose);
		NGUIExtensions.SetEventOnClick(btnRecommend, EventRecommend);
		NGUIExtensions.SetEventOnClick(btnEquip, EventEquip);
		for (int i=0; i<btnEmptySlot.Length ;i++)
		{
			NGUIExtensions.SetEventOnClick(btnEmptySlot[i], EventEmptySlot);
		}
		
		
		labelBtnRecommend.text = SystemString.Get("word_recommend_equip");
		GlobalUtils.SetUISound(gameObject);
		btnSelectCharClose.SoundCancel();
		
		btnArrange.RemoveButtonSound();
	}

	public override void OnEnter()
	{
		SetSelectCharList(false);
		
		selectedUnitData = null;
		currentDeckType = (int)GD.eDeckType.none;
		int nListType = 0;
		QuestIndex = 0;
		// Fills the three values by reference from the pending arrange request; they default to
		// none, 0 and 0 when nothing is parsed.
		MonoSingletonDontDestroyed<GD>.Instance.ParseDeckArrangeString(ref currentDeckType, ref nListType, ref QuestIndex);
		Debug.Log("DeckType:" + currentDeckType + "QuestID:" + QuestIndex);

		for (int i=0; i<goCharIcon.Length; i++)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/CharIcon_BattleResult", goCharIcon[i]);
			goCharIcon[i] = null;
		}

		// Loads the equipment list first when it is empty, because the equip badge and auto-equip
		// depend on it.
		if (MonoSingleton<EquipmentDataProcess>.Instance.isEmpty)
		{
			TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPlayerGetEquipmentList());
		}

		if (sortedCharList != null && sortedCharList.Count > 0)
		{
			sortedCharList.Clear();
		}
		sortedCharList = new List<UnitData>(MonoSingleton<CharacterDataProcess>.Instance.CharList.Values);

		// The list is sorted by position order only after the tutorial, so during the tutorial the
		// dictionary's value order is kept.
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete)
		{
			sortedCharList = sortedCharList.OrderBy(x => ( x.Base.position_order )).ToList();
		}
		
		// RefreshScreen calls SetDeck again after this, clearing selectedUnitData and rebuilding
		// the slots a second time.
		SetDeck(currentDeckType);
		RefreshScreen();

		if (currentDeckType == (int)GD.eDeckType.pvp)
		{
			// For PvP, list mode 1 opens the character list straight away and hides its close
			// button, while mode 0 starts closed with the button visible.
			SetSelectCharList(nListType == 1);
			btnSelectCharClose.SetActive(nListType == 0);

			goQuest.SetActive(false);
			goPvp.SetActive(true);

			labelPvPTotalPower.text = MonoSingleton<AccountManager>.Instance.CurrentDeck.total_power.ToString();
			labelPvPUserName.text = MonoSingleton<AccountManager>.Instance.MyPageData.name;
			labelPvPRank.text = MonoSingleton<PvPDataProcess>.Instance.MyDataInfo.rank.ToString();
		}
		else
		{
			btnSelectCharClose.SetActive(true);
			SetSelectCharList(false);

			goQuest.SetActive(true);
			goPvp.SetActive(false);
		}

		goLimitedLabel.SetActive(false);

		if (QuestIndex > 0)
		{
			// Collects distinct non-empty rule names and joins them with commas, so rules named A,
			// A and B show "A,B".
			List<master_party_edit_ruleRow> ruleList = null;
			if (Singleton<TableManager>.Instance.party_ruleDictionary.TryGetValue(QuestIndex, out ruleList))
			{
				List<string> ruleName = new List<string>();

				for (int i = 0; i < ruleList.Count; i++)
				{
					if (0 < ruleList[i].rule_name.Length)
					{
						if (null == ruleName.Find( (x) => x == ruleList[i].rule_name))
							ruleName.Add(ruleList[i].rule_name);
					}
				}

				if (0 < ruleName.Count)
				{
					goLimitedLabel.SetActive(true);

					string strLimited = string.Empty;
					for (int i = 0; i < ruleName.Count; i++)
					{
						if (0 < ruleName[i].Length)
						{
							// The names are already distinct and non-empty, so a comma goes before
							// every name except the first.
							if (i != 0)
								strLimited += ",";

							strLimited += ruleName[i];
						}
					}

					labelLimitedLable.text = strLimited;
				}
			}
		}
	}

	/// <summary>
	/// Releases the scroll list and returns every slot icon to the pool so that nothing stays
	/// parented to this screen.
	/// </summary>
	public override void OnExit()
	{
		ReleaseScroll();
		
		for (int i=0; i<goCharIcon.Length; i++)
		{
			if ( CharIcon[i] != null)
				CharIcon[i].Release();
				
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/CharIcon_Deck", goCharIcon[i]);
			goCharIcon[i] = null;
			CharIcon[i] = null;
		}
	}
	
	/// <summary>
	/// Shows the equipment lock level when the feature is locked, then sets the equip toggle to 1
	/// if any deck unit reports a nonzero equipment badge, and to 0 otherwise.
	/// </summary>
	void setBadge()
	{
		// 잠금처리
		int nLockLv = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_equipment), string.Empty);
		if (nLockLv > 0)
		{
			goEquipLock.SetActive(true);
			labelEquipLock.text = SB.FormatStr(SystemString.Get("label_menu_unlock"), nLockLv);
		}
		else
		{
			goEquipLock.SetActive(false);
		}
		
		toggleEquipPossible.SetToggleState(0);	// 처음에는 false
		PlayerDeck deck = MonoSingleton<AccountManager>.Instance.GetDeck(currentDeckType);
		if (deck != null)
		{	
			for (int i=0; i<MaxCharCount; i++)	
			{
				PlayerUnit deckUnitData = MonoSingleton<AccountManager>.Instance.GetDeckUnit(deck, i);
				
				if (deckUnitData != null)
				{
					UnitData unitData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(deckUnitData.id);
					
					if (unitData != null)
					{
						int nIndex = GlobalUtils.IsBadge_Equipment(unitData);
						if (nIndex != 0)
						{
							toggleEquipPossible.SetToggleState(1);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing during the two victory tutorial phases; otherwise clears the tutorial highlight
	/// and opens the character list.
	/// </summary>
	void EventArrange(GameObject go)
	{
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_first_victory ||
			MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_victory )
			return;
		
		MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(false, Vector3.zero, 300, 300);
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("select_tab");
		
		SetSelectCharList(true);
	}
	
	/// <summary>
	/// The list can only be closed by hand once the tutorial is complete.
	/// </summary>
	void EventSelectCharClose(GameObject go)
	{
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
			return;
		
		SetSelectCharList(false);
	}
	
	/// <summary>
	/// Swaps between the open character list and the arrange button, and moves the tutorial pointer
	/// between the button and the list during the arrange tutorial phase.
	/// </summary>
	void SetSelectCharList(bool value)
	{
		bool bTemp = true;
		
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
		{
			if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_arrange)
			{
				if (value == true)
				{
					goTutorialArrange.SetActive(false);
					goTutorialUnit.SetActive(true);
				}
				else
				{
					goTutorialArrange.SetActive(true);
					goTutorialUnit.SetActive(false);
				}
			}
		}
		else
		{
			goTutorialUnit.SetActive(false);
			goTutorialArrange.SetActive(false);
		}

		// bTemp is always true, so the list is active exactly when value is true.
		goCharSelectList.SetActive(value == bTemp);
		btnArrange.SetActive(!value);
		if (value)
		{				
			// Opening the list destroys the old scroll content and rebuilds it with one row per
			// entry in sortedCharList, re-sorted by position order after the tutorial.
			ReleaseScroll();
		
			if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.complete)
			{
				sortedCharList = sortedCharList.OrderBy(x => ( x.Base.position_order )).ToList();
			}
		
			scrollview.Init("UI/Prefab/Ico_CharaIcon", sortedCharList.Count, EventListUpdate , true);
			scrollview.InitPosition(false);
		}
	}

	void ReleaseScroll()
	{
		if (scrollview != null)
		{
			scrollview.Destory();
		}
	}
	
	/// <summary>
	/// Scroll row callback: binds row index to sortedCharList[index], checks the row if that unit
	/// is in the current deck, applies party rules and removes the select callback from units that
	/// are not allowed.
	/// </summary>
	void EventListUpdate(GameObject go, int index)
	{
		CharIcon charIcon = go.GetComponent<CharIcon>();
		
		if ( charIcon != null )
		{
			charIcon.Set(sortedCharList[index], onSelectedUnit);
			charIcon.SetSize(0.75f);
			
			PlayerDeck deck = MonoSingleton<AccountManager>.Instance.GetDeck(currentDeckType);
			if (deck != null)
			{
				for (int i=0; i<MaxCharCount; ++i)
				{
					PlayerUnit unit = MonoSingleton<AccountManager>.Instance.GetDeckUnit(deck, i);
					
					if (unit == null)
					{
						continue;
					}
					
					if (sortedCharList[index].Data.id == unit.id)
					{
						charIcon.SetCheck(true);
						break;
					}
				}
			}
			
			PartyRuleProcess(charIcon, sortedCharList[index].Data);
		
			if ( charIcon.isNotAllow )
			{
				charIcon.SetSelectCB(null);
			}
			
			//튜토리얼 처리
			if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
			{
				// Counts filled deck slots by their ids; the tutorial pointer goes to the gacha
				// unit's row only while the deck holds exactly one unit.
				int nCount = 0;
				nCount += (deck.player_unit_id_1 > 0) ? 1 : 0;
				nCount += (deck.player_unit_id_2 > 0) ? 1 : 0;
				nCount += (deck.player_unit_id_3 > 0) ? 1 : 0;
				nCount += (deck.player_unit_id_4 > 0) ? 1 : 0;
				nCount += (deck.player_unit_id_5 > 0) ? 1 : 0;
				
				if ( sortedCharList[index].Base.id == MonoSingleton<TutorialDataProcess>.Instance.TutorialGachaUnit.unit_id && nCount == 1)
				{
					goTutorialUnit.SetActive(true);
					goTutorialUnit.transform.parent = goTutorialArrangePoint.transform;
					goTutorialUnit.transform.localPosition = new Vector3(0,86,0);
					
					// The highlight position is the anchor's local position plus its parent's,
					// which assumes both are under the same UI root.
					Vector3 UITutoPos = goTutorialArrangePoint.transform.parent.localPosition + goTutorialArrangePoint.transform.localPosition;
					
					MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, UITutoPos, 200, 200);
				}
			}
		}
	}

	bool IsDeckUnit(PlayerDeck deck, PlayerUnit unit)
	{
		for (int i=0; i<MaxCharCount; ++i)
		{
			PlayerUnit deckUnit = MonoSingleton<AccountManager>.Instance.GetDeckUnit(deck, i);
			
			if (deckUnit == null)
			{
				continue;
			}
			
			if (unit.id == deckUnit.id)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// When the current deck is already full, the tapped row is still passed to UpdateDeckUnit,
	/// which removes a checked unit or shows the failure message for an unchecked one; every other
	/// row is deselected.
	/// </summary>
	void onSelectedUnit(UnitData unit)
	{
		if( MonoSingleton<AccountManager>.Instance.GetDeckUnitCount(MonoSingleton<AccountManager>.Instance.CurrentDeck) >= MaxCharCount )
		{
			for (int i=0; i<scrollview.mItems.Count;i++)
			{
				CharIcon charIcon = scrollview.mItems[i].gameObject.GetComponent<CharIcon>();
				
				if (charIcon.Data.Data.id == unit.Data.id)
				{
					if (charIcon.GetCheck() == false)
					{
						selectedUnitData = null;
						UpdateDeckUnit(unit);
						MonoSingletonDontDestroyed<SoundManager>.Instance.Play("not_decide");
					}
					else
					{
						selectedUnitData = null;
						UpdateDeckUnit(unit);
						MonoSingletonDontDestroyed<SoundManager>.Instance.Play("cancel");
					}
				}
				else
				{
					charIcon.SetSelect(false);
				}
			}
		}
		else
		{
			selectedUnitData = null;
			UpdateDeckUnit(unit);
		}
	}
	
	/// <summary>
	/// Rebuilds the five slot icons from the deck of the given type and sums their power. If
	/// SetCurrentDeck fails it returns after clearing the icons, leaving both power labels
	/// unchanged.
	/// </summary>
	void SetDeck(int deck_type)
	{
		currentDeckType = deck_type;
		
		for (int i=0; i<goCharIcon.Length; i++)
		{
			if ( CharIcon[i] != null)
				CharIcon[i].Release();
				
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/CharIcon_Deck", goCharIcon[i]);
			goCharIcon[i] = null;
			CharIcon[i] = null;
		}
		// Refreshes the visible scroll rows so their check marks follow the deck being rebuilt.
		scrollview.RefreshItems();

		if (false == MonoSingleton<AccountManager>.Instance.SetCurrentDeck(currentDeckType))
			return;

		int totalPower = 0;
		
		for (int i=0; i<MaxCharCount; i++)
		{
			PlayerUnit unit = MonoSingleton<AccountManager>.Instance.GetCurrentDeckUnit(i);
			if (unit != null)
			{
				goCharIcon[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/CharIcon_Deck", TransDeckUnit[i]);
				CharIcon[i] = goCharIcon[i].GetComponent<CharIcon_Deck>();
				
				CharIcon[i].Set(unit, onSelectDeckUnit);
				
				PartyRuleProcess(CharIcon[i].Icon, unit);
				
				// Prefers the owned UnitData's power and falls back to the PlayerUnit's own
				// total_power when the unit is not in the character table.
				UnitData unitData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(unit.id);
				
				if (unitData != null)
				{
					totalPower += unitData.Data.total_power;
				}
				else
				{
					totalPower += unit.total_power;
				}
			}
		}
		
		
		labelTotalPower.text = totalPower.ToString();
		labelPvPTotalPower.text = totalPower.ToString();
		
		// 덱 변경시 강제로 조합되어야 할 유닛이 있는지 검사
		// 잠금처리 검사
		CheckForceJoinUnit();
		setBadge();
	}

	/// <summary>
	/// "usable" rules that the unit fails mark it not allowed, "force_join" rules mark a matching
	/// unit_id as forced, and "auto_join" has no effect here. Rules are matched on unit_id, the
	/// character type, not on the owned-unit id.
	/// </summary>
	void PartyRuleProcess(CharIcon charIcon, PlayerUnit unit)
	{
		List<master_party_edit_ruleRow> ruleList = null;
		if (Singleton<TableManager>.Instance.party_ruleDictionary.TryGetValue(QuestIndex, out ruleList))
		{
			for (int i = 0; i < ruleList.Count; i++)
			{
				switch(ruleList[i].type)
				{
					case "usable":
						if (false == MonoSingleton<QuestDataProcess>.Instance.CheckUsableUnit(ruleList[i], QuestIndex, unit.unit_id))
						{
							charIcon.SetNotAllow(true);
						}

						break;

					case "force_join":
						if (ruleList[i].unit_id == unit.unit_id)
						{
							charIcon.SetForceJoin(true);
						}

						break;

					case "auto_join":
						break;
				}
			}
		}
	}

	/// <summary>
	/// Returns false and shows a message listing forced units the player does not own, without
	/// touching the deck. Otherwise it returns true, after inserting any owned forced units that
	/// are missing from the deck.
	/// </summary>
	bool CheckForceJoinUnit()
	{
		NGUIExtensions.SetActive(labelDeckMessage, false);
		string strMsg = string.Empty;

		List<int> forceJoinList = new List<int>();

		List<master_party_edit_ruleRow> ruleList = null;
		if (Singleton<TableManager>.Instance.party_ruleDictionary.TryGetValue(QuestIndex, out ruleList))
		{
			for (int i = 0; i < ruleList.Count; i++)
			{
				switch(ruleList[i].type)
				{
					case "force_join":
						//char 리스트에 해당 유닛이 없을 때만
						if (sortedCharList.Find(x => x.Data.unit_id == ruleList[i].unit_id) == null)
						{
							master_unitRow unitRow = Singleton<TableManager>.Instance.unitList.GetRow(ruleList[i].unit_id);
							if (unitRow != null)
								strMsg += SB.FormatStr(SystemString.Get("label_argument"), unitRow.name_ja);
							else
								strMsg += SB.FormatStr(SystemString.Get("label_argument"), "Undefined:" + ruleList[i].unit_id);
						}

						// Every forced unit_id is recorded, owned or not, so the count check below
						// compares against all of them.
						forceJoinList.Add(ruleList[i].unit_id);
						break;
				}
			}

			if (0 < strMsg.Length)
			{
				NGUIExtensions.SetActive(labelDeckMessage, true);
				labelDeckMessage.text = strMsg + SystemString.Get("label_party_rule_deck");

				return false;
			}

			// 강신 조합될 유닛을 넣어줌.
			int iCheckCount = 0;
			PlayerDeck deck = MonoSingleton<AccountManager>.Instance.GetDeck(currentDeckType);
			if (deck != null)
			{
				PlayerUnit[] tempDeck = new PlayerUnit[MaxCharCount];

				int index = 0;
				for (int i = 0; i < MaxCharCount; ++i)
				{
					PlayerUnit deckUnit = MonoSingleton<AccountManager>.Instance.GetDeckUnit(deck, i);
					if (deckUnit == null)
					{
						continue;
					}
	
					tempDeck[index++] = deckUnit;
					

					// Find returns 0 when there is no match, so this counts deck units whose
					// unit_id is forced, assuming ids above 0.
					if (forceJoinList.Find(x => x == deckUnit.unit_id) > 0)
					{
						++iCheckCount;
					}
				}

				// 모두 포함한 덱이면 더이상 보완할 것이 없으므로 종료.
				if (iCheckCount >= forceJoinList.Count)
					return true;


				// 약한 순으로 먼저 정렬
				System.Array.Sort(tempDeck,	(PlayerUnit lhs, PlayerUnit rhs) => {
					if (lhs == null && rhs == null)		return 0;
					if (lhs == null)					return 1;
					if (rhs == null)					return -1;

					return lhs.total_power.CompareTo(rhs.total_power);
				});


				// 강신 유닛을 뽑아냄.
				for (int i = 0; i < forceJoinList.Count; ++i)
				{
					if (System.Array.Exists(tempDeck, x => x != null && x.unit_id == forceJoinList[i]))
						continue;

					UnitData unitData = sortedCharList.Find(x => x.Data.unit_id == forceJoinList[i]);
					// Prefers the first empty slot, which after the sort comes after every filled
					// slot; only a full deck replaces an existing unit, and forced units are never
					// replaced.
					int slot = System.Array.IndexOf(tempDeck, null);
					if (slot < 0)
						slot = System.Array.FindIndex(tempDeck, x => !forceJoinList.Contains(x.unit_id));
					if (unitData != null && slot >= 0)
					{
						tempDeck[slot] = unitData.Data;
					}
				}

				string strNewDeck = SB.FormatStr("{0},{1},{2},{3},{4}",
					tempDeck[0] == null ? 0 : tempDeck[0].id, 
					tempDeck[1] == null ? 0 : tempDeck[1].id,
					tempDeck[2] == null ? 0 : tempDeck[2].id,
					tempDeck[3] == null ? 0 : tempDeck[3].id,
					tempDeck[4] == null ? 0 : tempDeck[4].id);

				int nDeckCount = MonoSingleton<AccountManager>.Instance.GetDeckUnitCount(MonoSingleton<AccountManager>.Instance.CurrentDeck);
				int nNewDeckCount = 0;
				for (int i=0; i<tempDeck.Length; i++)
				{
					if (null == tempDeck[i])
						continue;
	
					if (0 < tempDeck[i].id)
						++nNewDeckCount;
				}

				// No voice id is passed, so forced insertions play no join voice.
				setDeckUnitChange(deck, tempDeck);
				Debug.Log(deck.deck_no + ":" + strNewDeck);
			}
		}

		return true;
	}
	
	/// <summary>
	/// Clears any pending swap and rebuilds the deck view; setDeckUnitChange calls this after every
	/// deck write.
	/// </summary>
	public void RefreshScreen()
	{
		selectedUnitData = null;
		SetDeck(currentDeckType);
	}
	
	/// <summary>
	/// Tapping a deck icon removes that unit, or swaps in selectedUnitData when one is set; it is
	/// ignored during the tutorial and for force-joined units.
	/// </summary>
	void onSelectDeckUnit(UnitData unit)
	{
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
			return;

		if (IsForceJoinUnit(unit))
		{
			return;
		}
		
		if ( selectedUnitData == null )
		{
			UpdateDeckUnit(unit);
		}
		else
		{
			UpdateDeckUnit(unit, selectedUnitData);
		}

		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("cancel");
	}

	bool IsForceJoinUnit(UnitData unit)
	{
		List<master_party_edit_ruleRow> ruleList = null;
		if (Singleton<TableManager>.Instance.party_ruleDictionary.TryGetValue(QuestIndex, out ruleList))
		{
			for (int i = 0; i < ruleList.Count; i++)
			{
				switch(ruleList[i].type)
				{
					case "force_join":
						if (unit.Data.unit_id == ruleList[i].unit_id)
							return true;				
						break;
				}
			}
		
			return false;
		}
		else
			return false;
	}

	/// <summary>
	/// Toggles unit in the deck: if unit is present it is dropped, or replaced by exchangeUnit, and
	/// the rest are compacted; if absent it is appended when there is room. The result is sorted by
	/// position order with empty slots last and then applied.
	/// </summary>
	void UpdateDeckUnit(UnitData unit, UnitData exchangeUnit=null)
	{	
		if(MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
		{
			// During the tutorial the deck only changes while it holds at most one unit, and taps
			// on the unit whose Base.id is 2 are ignored; the tutorial pointer then moves to the
			// quest screen.
			if (unit.Base.id == 2)
			{
				return;
			}
			
				PlayerDeck deck2 = MonoSingleton<AccountManager>.Instance.GetDeck(currentDeckType);
				int nCount = 0;
				nCount += (deck2.player_unit_id_1 > 0) ? 1 : 0;
				nCount += (deck2.player_unit_id_2 > 0) ? 1 : 0;
				nCount += (deck2.player_unit_id_3 > 0) ? 1 : 0;
				nCount += (deck2.player_unit_id_4 > 0) ? 1 : 0;
				nCount += (deck2.player_unit_id_5 > 0) ? 1 : 0;
				
				if (nCount > 1)
				{
					return;	
				}
				
			
				var questScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<QuestAreaInfoScreen>();
				
				if (questScreen != null)
				{
					goTutorialUnit.SetActive(false);
					questScreen.goTutorial.SetActive(true);			
				}
				
				MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, new Vector3(709, -331, 0), 600, 600);
		}
		
		PlayerDeck deck = MonoSingleton<AccountManager>.Instance.GetDeck(currentDeckType);
		
		if (deck != null)
		{
			bool bNotFirst = true;
			
			string strRecommentDeck = string.Empty;
			
			PlayerUnit[] tempDeck = new PlayerUnit[MaxCharCount];
		
			int index = 0;
			for (int i=0; i<MaxCharCount; ++i)
			{
				PlayerUnit deckUnit = MonoSingleton<AccountManager>.Instance.GetDeckUnit(deck, i);
			
				if (deckUnit == null)
				{
					continue;
				}

				if (unit.Data.id == deckUnit.id)
				{
					if (exchangeUnit != null)
					{
						tempDeck[index++] = exchangeUnit.Data;
					}
					
					bNotFirst = false;
				}
				else
				{
					tempDeck[index++] = deckUnit;
				}
			}
			
			// bNotFirst stays true only when unit was not found in the deck, so it is an addition;
			// a full deck shows the failure message and is left unchanged.
			if (bNotFirst)
			{
				if (MonoSingleton<AccountManager>.Instance.GetDeckUnitCount(deck) >= MaxCharCount)
				{
					MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_arrange_failed"));
					return;
				}
				
				tempDeck[index++] = unit.Data;
			}
			
			// The comparer looks up UnitData for both ids, so each deck unit must be in the
			// character table. Example: a deck of A and B plus new unit C becomes A, B, C
			// reordered by their position orders.
			System.Array.Sort(tempDeck, 
				(PlayerUnit lhs, PlayerUnit rhs) =>
				{
					if (lhs == null && rhs == null)		return 0;
					if (lhs == null)					return 1;
					if (rhs == null)					return -1;
					
					UnitData lhsData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(lhs.id);;
					UnitData rhsData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(rhs.id);;
					
					return (lhsData.Base.position_order.CompareTo(rhsData.Base.position_order)); 
				}
			);
			
			strRecommentDeck = SB.FormatStr("{0},{1},{2},{3},{4}", tempDeck[0] == null ? 0 : tempDeck[0].id, tempDeck[1] == null ? 0 : tempDeck[1].id, 
				tempDeck[2] == null ? 0 : tempDeck[2].id, tempDeck[3] == null ? 0 : tempDeck[3].id, tempDeck[4] == null ? 0 : tempDeck[4].id);
				
			int nDeckCount = MonoSingleton<AccountManager>.Instance.GetDeckUnitCount(MonoSingleton<AccountManager>.Instance.CurrentDeck);

			int nNewDeckCount = 0;
			for (int i=0; i<tempDeck.Length; i++)
			{
				if (null == tempDeck[i])
					continue;

				if (0 < tempDeck[i].id)
					++nNewDeckCount;
			}

			// Plays "cancel" when the new deck has fewer units than before, as with a removal, and
			// "chara_add" for an addition or a same-size swap.
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play((nDeckCount > nNewDeckCount) ? "cancel" : "chara_add");
			
			setDeckUnitChange(deck, tempDeck, unit.Data.unit_id);

			if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_arrange)
			{
				// Only in the arrange tutorial phase is the new deck sent to the server right
				// away; otherwise the change stays local until coDeckSendAPI runs.
				TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coDeckUpdatePlayerDeck(currentDeckType, strRecommentDeck, (nDeckCount <= nNewDeckCount), unit.Data.unit_id, onArrangeVoice));
			}

			// Reopens the character list when it is closed; after the tutorial this also plays the
			// tab sound.
			EventEmptySlot(gameObject);
			
			Debug.Log(deck.deck_no + ":" + strRecommentDeck);
		}
	}

	/// <summary>
	/// Writes the five entries into both the unit slots and the id slots, with 0 for an empty slot,
	/// stores the deck, refreshes and plays the join voice for a nonzero unit id. An all-empty
	/// array is rejected with the server error message from row 301.
	/// </summary>
	void setDeckUnitChange(PlayerDeck _cDeck, PlayerUnit[] _cChangeDeck, int _nVoiceUnitID=0)
	{
		bool bEmpty = true;
		for(int i=0;i<_cChangeDeck.Length;++i)
		{
			if(_cChangeDeck[i] != null)
			{
				bEmpty = false;
				break;
			}
		}
		if(bEmpty)
		{
			server_errorRow row = Singleton<TableManager>.Instance.server_errorList.GetRow(301);
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox("Error", row.text);
			return;
		}

		_cDeck.player_unit.player_unit_id_1 = _cChangeDeck[0];
		_cDeck.player_unit.player_unit_id_2 = _cChangeDeck[1];
		_cDeck.player_unit.player_unit_id_3 = _cChangeDeck[2];
		_cDeck.player_unit.player_unit_id_4 = _cChangeDeck[3];
		_cDeck.player_unit.player_unit_id_5 = _cChangeDeck[4];

		_cDeck.player_unit_id_1 = 0;
		_cDeck.player_unit_id_2 = 0;
		_cDeck.player_unit_id_3 = 0;
		_cDeck.player_unit_id_4 = 0;
		_cDeck.player_unit_id_5 = 0;

		if (_cChangeDeck[0] != null)
			_cDeck.player_unit_id_1 = _cChangeDeck[0].id;

		if (_cChangeDeck[1] != null)
			_cDeck.player_unit_id_2 = _cChangeDeck[1].id;

		if (_cChangeDeck[2] != null)
			_cDeck.player_unit_id_3 = _cChangeDeck[2].id;

		if (_cChangeDeck[3] != null)
			_cDeck.player_unit_id_4 = _cChangeDeck[3].id;

		if (_cChangeDeck[4] != null)
			_cDeck.player_unit_id_5 = _cChangeDeck[4].id;
		
		MonoSingleton<AccountManager>.Instance.UpdateDeck(_cDeck);

		// refresh
		RefreshScreen();

		if(0 != _nVoiceUnitID)
			onArrangeVoice(_nVoiceUnitID);
	}
	
	/// <summary>
	/// Sends the current deck's five id slots to the server as a comma string such as "11,12,0,0,0"
	/// and waits for the request; it does nothing before the tutorial is complete.
	/// </summary>
	public IEnumerator coDeckSendAPI()
	{
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
			yield break;
		
		PlayerDeck deck = MonoSingleton<AccountManager>.Instance.GetDeck(currentDeckType);

		string strRecommentDeck = SB.FormatStr("{0},{1},{2},{3},{4}", 
				deck.player_unit_id_1,
				deck.player_unit_id_2,
				deck.player_unit_id_3,
				deck.player_unit_id_4,
				deck.player_unit_id_5);

		yield return MonoSingleton<APIRequest>.Instance.coDeckUpdatePlayerDeck(currentDeckType, strRecommentDeck, true, 0);
		Debug.Log("덱 저장 완료 : " + strRecommentDeck);
	}

	/// <summary>
	/// Plays the join voice from the unit's voice row; unit ids without a row play nothing.
	/// </summary>
	void onArrangeVoice(int unit_id)
	{
		unit_voiceRow row = Singleton<TableManager>.Instance.unit_voiceList.GetRow(unit_id);
		if (null != row)
		{
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play(row.voice_join);
		}
	}

	/// <summary>
	/// Fills the deck with the five strongest owned units by total power, reordered by position
	/// order. With fewer than five, the remaining slots stay empty, and with none owned
	/// setDeckUnitChange rejects the empty deck.
	/// </summary>
	void EventRecommend(GameObject go)
	{
		// 튜토리얼 종료까지는 버튼 동작 X
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
			return;
				
		List<UnitData> listmaxArmyCopy = sortedCharList.OrderByDescending(x => (x.Data.total_power)).ToList();

		int count = listmaxArmyCopy.Count;

		if (count > MaxCharCount)
			count = MaxCharCount;

		List<UnitData> listLimit = listmaxArmyCopy.GetRange(0, count);
		var result = listLimit.OrderBy((x) => x.Base.position_order);
		
		int i = 0;
		
		PlayerUnit[] tempDeck = new PlayerUnit[MaxCharCount];
		
		// 배치
		foreach (UnitData unit in result)
		{
			if (i >= MaxCharCount)
				break;
			
			tempDeck[i] = unit.Data;
			i++;
		}

		string strRecommentDeck = SB.FormatStr("{0},{1},{2},{3},{4}", tempDeck[0] == null ? 0 : tempDeck[0].id, tempDeck[1] == null ? 0 : tempDeck[1].id, 
				tempDeck[2] == null ? 0 : tempDeck[2].id, tempDeck[3] == null ? 0 : tempDeck[3].id, tempDeck[4] == null ? 0 : tempDeck[4].id);
			
		PlayerDeck deck = MonoSingleton<AccountManager>.Instance.GetDeck(currentDeckType);
		
		setDeckUnitChange(deck, tempDeck);
	}

	void EventEquip(GameObject go)
	{
		// 튜토리얼 종료까지는 버튼 동작 X
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
			return;

		TransparentLoading.Process(true, coAutoEquipAllUnit());
	}

	/// <summary>
	/// Auto-equips each unit in the deck one after another, waiting for each request, then rebuilds
	/// the deck so the power and badge reflect the new equipment.
	/// </summary>
	System.Collections.IEnumerator coAutoEquipAllUnit()
	{
		PlayerDeck deck = MonoSingleton<AccountManager>.Instance.GetDeck(currentDeckType);
		if (deck != null)
		{
			for (int i=0; i<MaxCharCount; ++i)
			{
				PlayerUnit deckUnit = MonoSingleton<AccountManager>.Instance.GetDeckUnit(deck, i);
				
				if (deckUnit == null)
				{
					continue;
				}
				UnitData unit = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(deckUnit.id);

				if (unit != null)
				{
					yield return MonoSingleton<EquipmentDataProcess>.Instance.AutoEquipToUnit(unit);
				}
			}
		}

		SetDeck(currentDeckType);
	}

	/// <summary>
	/// Also called by UpdateDeckUnit with this screen's own object, so the list opens again after
	/// every edit once the tutorial is complete.
	/// </summary>
	void EventEmptySlot(GameObject go)
	{
		// 튜토리얼 종료까지는 버튼 동작 X
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
			return;
		
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("select_tab");
		if (goCharSelectList.activeSelf == false)
		{
			SetSelectCharList(true);
		}
	}
	
	/// <summary>
	/// In the arrange tutorial phase, highlights the arrange button at its parent-relative position
	/// plus its collider center and shows the arrange pointer instead of the unit pointer.
	/// </summary>
	public void SetTutorialArrange()
	{
		if (MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase == TutorialDataProcess.Phase.quest_second_arrange)
		{
			BoxCollider bbox = btnArrange.GetComponent<BoxCollider>();
			Vector3 vBoxCenter = Vector3.zero;
			if (bbox != null)
			{
				vBoxCenter = bbox.center;		
			}		
			Vector3 UITutoPos = btnArrange.transform.parent.localPosition + btnArrange.gameObject.transform.localPosition;
			
			MonoStaticUI<UIStaticHeader>.Instance.SetTutorialBG(true, UITutoPos + vBoxCenter, 300, 200);
			
			goTutorialArrange.SetActive(true);
			goTutorialUnit.SetActive(false);
		} 
	}
}
