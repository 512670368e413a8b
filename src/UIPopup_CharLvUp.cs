/*
 * Lets the player raise one unit's level by spending up to six kinds of experience items, capped
 * at the account level. OnEnter must run before Set, because it allocates the arrays that Set
 * fills. Set loads the icons, checks every toggle and calls CalcLevelupByExpItem once to compute
 * possibleLevelUp, the highest level the owned items reach. The slider, the plus, minus and max
 * buttons and the toggles each pick a target level and funnel into CalcLevelupByExpItem. That
 * method recomputes how many of each item to use and writes the per-slot counts into expItemCount,
 * which EventOK sends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_CharLvUp : UIPopup
{
	private const int MaxExpItemCount = 6;

	public UIButton		btnClose;
	public UIButton		btnCancel;
	public UIButton		btnOK;
	public UIButton		btnMax;
	public UISlider		sliderLevel;
	public UIButton		btnMinus;	// 1Level - 해당정책 없음
	public UIButton		btnPlus;	// 1Level + 해당정책 없음.
	public UIToggle[]	toggleSelect;
	public Transform[]	tsmIcon;
	public UILabel[]	labelNumber;

	public UILabel		labelMyLevel;
	public UILabel		labelDestLevel;
	public UILabel		labelMaxLevel;

	public Transform	tsmDestCharIcon;
	private GameObject	goDestCharIcon;
    private CharIcon    destCharIcon;
    private GameObject[] goExpItem;
    private ItemIcon[]  itemIcon;

	/// <summary>
	/// Fixed item ids per slot, set in OnEnter. Slot i pairs with toggleSelect[i], itemIcon[i] and
	/// labelNumber[i], so toggleSelect must not hold more than six entries.
	/// </summary>
	private int[] expItemIds;
	/// <summary>
	/// How many items of each slot the last calculation chose. EventOK sends only entries above
	/// zero.
	/// </summary>
	private int[] expItemCount;
	
	private UnitData 	unit;
	private int			destLevelUp;

	/// <summary>
	/// Zero means not yet computed; CalcLevelupByExpItem takes it as the signal to recompute from
	/// scratch.
	/// </summary>
	private	int	possibleLevelUp;		// 승급 Level
	private float prevSliderLevelValue;	// 이전값

	/// <summary>
	/// False while Set runs, so onSliderLevelChange ignores slider changes caused by setup.
	/// </summary>
	private bool isOpen = false;


	/// <summary>
	/// Callback handed on to the level-up request in EventOK.
	/// </summary>
	System.Action<bool>		m_acLvUp;

	private void Awake()
	{
		EventDelegate.Add(sliderLevel.onChange, this.onSliderLevelChange);
		sliderLevel.onDragFinished = this.onSliderDragFinished;

		btnClose.SetEventOnClick(EventClose);
		btnCancel.SetEventOnClick(EventClose);
		btnOK.SetEventOnClick(EventOK);
		btnMinus.SetEventOnClick(EventMinus);
		btnPlus.SetEventOnClick(EventPlus);
		btnMax.SetEventOnClick(EventMax);

		for (int n = 0; n < toggleSelect.Length; n++)
		{
			// All toggles share one handler; EventCheck finds the clicked one by comparing game
			// objects.
			toggleSelect[n].SetEventOnClick(EventCheck);
		}

		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
		btnCancel.SoundCancel();
	}

	/// <summary>
	/// 외부 초기화
	/// </summary>
	public void Set(UnitData destUnit, System.Action<bool> _cb = null)
	{
		unit = destUnit;
		// Reset to 0 so that the CalcLevelupByExpItem call below takes its initial path and
		// recomputes possibleLevelUp for this unit.
		possibleLevelUp = 0;
		isOpen = false;

		m_acLvUp = _cb;

		// 캐릭터 아이콘 설정
		goDestCharIcon = UIPool.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmDestCharIcon);
		destCharIcon = goDestCharIcon.GetComponent<CharIcon>();
		destCharIcon.Set(destUnit, null);

		// 경험치 아이템 설정
		for (int i = 0; i < MaxExpItemCount; i++)
		{
			// Slots filled at an earlier opening are kept. OnExit nulls them, so a reopened popup
			// fetches fresh icons.
			if (goExpItem[i] != null)
				continue;
			goExpItem[i] = UIPool.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmIcon[i]);
			itemIcon[i] = goExpItem[i].GetComponent<ItemIcon>();

			// 경험치 아이템이면 경험치 Display 된다.
			master_itemRow row = Singleton<TableManager>.Instance.itemList.GetRow(expItemIds[i]);
			// A slot whose id has no row in the item table gets a pooled icon but no content.
			if (row != null)
			{
				ItemBase item = ItemDataProcess.Instance.GetItemByItemIndex(expItemIds[i]);
				// An owned item is shown with its stock; otherwise the icon is built from the id
				// alone.
				if (item != null && item.Count > 0)
				{
					StartCoroutine(itemIcon[i].SetAsync(item));
				}
				else
				{
					StartCoroutine(itemIcon[i].SetAsync(expItemIds[i], null, true));
				}
			}			
		}

		// 레벨 슬라이드 설정
		labelMyLevel.text = SB.Str(unit.Data.level);
		labelDestLevel.text = SB.Str(AccountManager.Instance.MyPageData.level);
		labelMaxLevel.text = SB.Str("/", AccountManager.Instance.MyPageData.level);

		for (int i = 0; i < toggleSelect.Length; i++)
		{
			// An item not owned at an earlier opening may be owned now.
			toggleSelect[i].enabled = true;
			toggleSelect[i].Set(true);
		}

		// Passing the account level asks for the highest target. Since possibleLevelUp is 0 here,
		// this call also stores the reachable level in possibleLevelUp.
		CalcLevelupByExpItem(AccountManager.Instance.MyPageData.level);

		destLevelUp = possibleLevelUp;
		// When the chosen items cannot reach even one level above the current one, the slider is
		// locked.
		if (unit.Data.level == possibleLevelUp)
		{
			sliderLevel.enabled = false;
		}
		else
		{
			sliderLevel.enabled = true;
		}
		
		// Set last, so slider events take effect only after every field above is consistent.
		isOpen = true;
	}

	/// <summary>
	/// UI 종료
	/// </summary>
	void EventClose(GameObject go)
	{
		ClosePopup();
	}

	public override void OnEnter()
	{
		// Allocated once and kept across openings. Set indexes these arrays, so calling it before
		// OnEnter would throw NullReferenceException.
		if (goExpItem == null)
		{
			goExpItem = new GameObject[MaxExpItemCount];
		}

		if (itemIcon == null)
		{
			itemIcon = new ItemIcon[MaxExpItemCount];
		}

		if (expItemIds == null)
		{
			expItemIds = new int[MaxExpItemCount] { 20, 21, 22, 23, 24, 25 };
		}

		if (expItemCount == null)
		{
			expItemCount = new int[MaxExpItemCount];
		}
	}

	public override void OnExit()
	{
        if (goDestCharIcon != null)
        {
            UIPool.Instance.Return("UI/Prefab/Ico_CharaIcon", goDestCharIcon);
            goDestCharIcon = null;
            destCharIcon = null;
        }

		// Item icons go back to the pool and their slots are nulled, which makes the next Set
		// fetch them again. itemIcon keeps the old references until then.
		for (int i = 0; i < goExpItem.Length; i++)
		{
			UIPool.Instance.Return("UI/Prefab/Ico_ItemIcon", goExpItem[i]);
			goExpItem[i] = null;
		}
	}


	void onSliderLevelChange()
	{
		if (isOpen == false)
			return;

		// 현재 값의 최소 값
		if (sliderLevel.value <= 0)
			sliderLevel.value = 0;

		float start = unit.Data.level;
		float end = AccountManager.Instance.MyPageData.level;
		// The span of levels the slider covers, from the unit's level up to the account level.
		float max = end - start;

		// With no span, the slider is pinned to its end and the label shows the account level.
		if (max < 1)
		{
			sliderLevel.value = 1f;
			labelDestLevel.text = SB.Str(AccountManager.Instance.MyPageData.level);
			return;
		}

		// 1이면 하나 레벨 = 1 레벨/ 소숫점제거
		float result = max * sliderLevel.value;
		// Truncated toward zero. For example, unit level 10, account level 30 and slider 0.37 give
		// 20 × 0.37 = 7.4, so 7 and a target of 17.
		int value = (int)result;

		// 가능 레벨보다 작으면 레벨 +
		if (possibleLevelUp >= unit.Data.level + value)
		{
			labelDestLevel.text = SB.Str(unit.Data.level + value);
			destLevelUp = unit.Data.level + value;
		}
		// 가능 레벨보다 크면 can take
		else
		{
			// A target past the reachable level snaps back. With possibleLevelUp 15 in the example
			// above, the target becomes 15 and the slider moves to 5 / 20 = 0.25.
			destLevelUp = possibleLevelUp;
			SetSliderLevel(unit.Data.level, possibleLevelUp);
		}

		Debug.Log("OnChange : " + max + " : " + value + " : " + destLevelUp);
	}

	
	void onSliderDragFinished()
	{
		// Item counts are recomputed only when the drag ends, not on every slider change.
		CalcLevelupByExpItem(destLevelUp);
	}


	void EventMinus(GameObject go)
	{
		int level = destLevelUp - 1;
		
		// The lower bound is the unit's current level and EventPlus's upper bound is the account
		// level. CalcLevelupByExpItem then caps the result at what the items reach.
		if (level < unit.Data.level)
			return;

		CalcLevelupByExpItem(level);
	}

	void EventPlus(GameObject go)
	{
		int level = destLevelUp + 1;
		if (level > AccountManager.Instance.MyPageData.level)
			return;

		CalcLevelupByExpItem(level);
	}


	/// <summary>
	/// 레벨을 파악, 슬라이더의 값을 설정한다.
	/// </summary>
	void SetSliderLevel(int level, int destLevel)
	{
		int baselevel = level;
		int maxlevel = AccountManager.Instance.MyPageData.level;

		float max = maxlevel - baselevel;
		float now = destLevel - baselevel;

		// The fraction of the span from level to the account level: level 10, target 15 and
		// account level 30 give 5 / 20 = 0.25.
		sliderLevel.value = now / max;
		labelDestLevel.text = SB.Str(Convert.ToInt32(destLevel));
	}

	/// <summary>
	/// MAX버튼
	/// </summary>
	void EventMax(GameObject go)
	{
		// Jumps to the highest reachable level, then recomputes the item counts for it.
		SetSliderLevel(unit.Data.level, possibleLevelUp);
		labelDestLevel.text = SB.Str(possibleLevelUp);
		CalcLevelupByExpItem(possibleLevelUp);
	}

	/// <summary>
	/// 사용할 경험치 체크
	/// </summary>
	void EventCheck(GameObject go)
	{
		for (int i = 0; i < toggleSelect.Length; i++)
		{
			if (toggleSelect[i].gameObject == go)
			{
				Debug.Log(i + " : " + toggleSelect[i].value);
				// Toggling any item recomputes from the account level, so the target resets to the
				// most that the checked items now reach.
				CalcLevelupByExpItem(AccountManager.Instance.MyPageData.level);
				SetSliderLevel(unit.Data.level, destLevelUp);
			}
		}
	}


	bool CheckPossibleLevel(int level)
	{
		// True only for levels strictly below the account level.
		if (level >= AccountManager.Instance.MyPageData.level)
			return false;
		return true;
	}


	/// <summary>
	/// 경험치 아이템에 따른, 성장레벨 파악.
	/// </summary>
	int CalcLevelupByExpItem(int destLevel)
	{
		bool isInit = false;
		// On the first call after Set, the requested target is replaced by the account level, and
		// the result is stored as possibleLevelUp further down.
		if (possibleLevelUp == 0)
		{
			destLevel = AccountManager.Instance.MyPageData.level;
			isInit = true;
		}

		// 테이블 정보 가져오기.
		master_unit_expRow row = Singleton<TableManager>.Instance.unit_expList.GetRow(destLevel);
		// A level with no exp row returns 0 and leaves the counts, labels and slider unchanged.
		if (row == null)
		{
			return 0;
		}

		// Experience gained from the items picked so far, accumulated in slot order.
		int value = 0;
		
		// 경험치 아이템을 선택했을때, 몇레벨까지 가능한지 파악.
		for (int i = 0; i < toggleSelect.Length; i++)
        {
            if (toggleSelect[i].value == true) // 토글이 체크되어 있다면
            {
                if (itemIcon[i].Item != null)
                {
                    // 레벨 업이 가능해야 한다.
                    int curLevel = GetPossibleLevel(unit.Data.exp + value);
                    // Slots are filled greedily in order: once the earlier slots already reach the
                    // target, later slots use none.
                    if (curLevel < destLevel)
                    {
                        // 필요한 경험치
                        long needExp = row.threshold_exp - (unit.Data.exp + value);
                        // 필요한 카운트
                        long needItem = needExp / itemIcon[i].Item.EffectValue;
                        // 나머지가 발생하면 당연히 그수만큼 +
                        if (needExp % itemIcon[i].Item.EffectValue > 0)
                            needItem++;

                        // 사용한 아이템 수량은 보유아이템보다 크면 안된다.
                        long useItem = 0;
                        // Worked case: threshold 1000, unit exp 700 and item value 120 give
                        // needExp 300. 300 / 120 is 2 remainder 60, so 3 items are needed; owning
                        // only 2 uses 2 and adds 240.
                        if (itemIcon[i].Item.Count >= needItem)
                            useItem = needItem;
                        else
                            useItem = itemIcon[i].Item.Count;

                        // 얻어진 경험치 만큼 exp +
                        value += itemIcon[i].Item.EffectValue * (int)useItem;
                        // The count actually used, never more than the number owned.
                        expItemCount[i] = (int)useItem;
                    }
                    else
                    {
                        expItemCount[i] = 0;
                    }

                    SetExpItemCount(i, expItemCount[i], itemIcon[i].Item.Count);
                }
                else
                {
                    expItemCount[i] = 0;
                    // A checked slot with no owned item is unchecked and disabled until Set
                    // re-enables it.
                    toggleSelect[i].enabled = false;
                    toggleSelect[i].Set(false);
                    SetExpItemCount(i, 0, 0);
                }									
            }
            else
            {
                expItemCount[i] = 0;
                SetExpItemCount(i, 0, 0);
            }
        }

		// 일단, 레벨 (전체적으로 줄놓고) 
		int sumExp = unit.Data.exp + value;
		int userLevel = unit.Data.level;
		
		int level = userLevel;
		// Only the initial call records the reachable level; later calls use it just to cap the
		// current target.
		if (isInit)
		{
			// 초기에는 설정
			level = possibleLevelUp = GetPossibleLevel(sumExp);
		}
		else
		{
			level = GetPossibleLevel(sumExp);
		}

		// The target is the smaller of the requested level and the level the chosen items reach.
		destLevelUp = destLevel >= level ? level : destLevel;

		SetSliderLevel(userLevel, destLevelUp);

		Debug.Log("Cal : " + userLevel + " : " + destLevelUp + " : " + sliderLevel.value);

		return destLevelUp;
	}


	void SetExpItemCount(int index, int curcount, int havecount)
	{
		// 현재 선택한 아이템 / 보유하고 있는 아이템
		labelNumber[index].text = SB.Str(curcount, "/", havecount);
	}

	/// <summary>
	/// 성장 가능한 레벨을 구한다.
	/// </summary>
	int GetPossibleLevel(int expectExp)
	{
		// Scans every level above the unit's, up to the account level, and keeps the highest whose
		// threshold_exp is at most expectExp. If no level is reached, it returns the unit's own
		// level.
		int level = unit.Data.level;
		int retLevel = level;
		
		master_unit_expRow row = null;

		// 최대 레벨까지
		for (int i = level + 1; i <= AccountManager.Instance.MyPageData.level; i++)
		{
			row = Singleton<TableManager>.Instance.unit_expList.GetRow(i);
			// Compares the total exp directly against each level's threshold, so thresholds are
			// read as totals rather than per-level amounts.
			if (row.threshold_exp <= expectExp)
			{
				retLevel = i;
			}
		}

		return retLevel;
	}

	/// <summary>
	/// 경험치 아이템 사용 결정
	/// </summary>
	void EventOK(GameObject go)
	{
		// Despite its name, this is a comma-separated list of item index and count pairs joined by
		// colons. It is built only from slots with a positive count.
		string itemJson = string.Empty;
		for (int i = 0; i < expItemCount.Length; i++)
		{
			if (expItemCount[i] > 0)
			{
				itemJson += SB.Str(itemIcon[i].Item.ItemIndex, ":");
				itemJson += SB.Str(expItemCount[i], ",");
			}
		}

		// With nothing chosen, the popup stays open and shows a message.
		if (itemJson.Length == 0)
		{
			UIPopupManager.Instance.ShowMsgBox("At least, You must one exp item.");
			return;
		}

		// Drops the comma left after the last pair.
		if (itemJson.Substring(itemJson.Length - 1) == ",")
			itemJson = itemJson.Remove(itemJson.Length - 1, 1);

		Debug.Log(SB.Str("send use exp :", itemJson));

		// The request runs through TransparentLoading.Process with m_acLvUp passed along. The
		// popup closes right after handing it off rather than waiting for the reply.
		TransparentLoading.Process(true,
			APIRequest.Instance.coUnitUseExpItem(unit.Data.id, itemJson, m_acLvUp)
			);

		ClosePopup();
	}
}
