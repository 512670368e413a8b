/*
 * Shows the result of a purchase, acquisition or use of one item, equipment piece or unit. It
 * displays a pooled reward icon, a title and message chosen by the get type, and can run an
 * optional close callback. On close it can first open the VIP rank-up popup when SetVip marked
 * this as a VIP purchase, then runs the callback and closes. SetMagicStoneFund only opens message
 * boxes for obtained dark matter and for facilities made available or reset. The icon goes back to
 * the pool when the popup exits or before a new one is taken.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIPopup_ShopBuyComplete : UIPopup
{
	public UILabel				m_labelTitle;
	public Transform			tsmItemIcon;
	GameObject					goItemIcon;
	public UILabel				labelItemName;
	public UILabel				labelDesc;
	public UIButton				btnClose;
	public UIButton				btnOK;

	/// <summary>
	/// Set by SetVip and cleared only by Set, so SetVip has to be called after Set for the rank-up
	/// popup to appear on close.
	/// </summary>
	bool isVipPopup = false;
	/// <summary>
	/// Paid coin balance before the purchase. The rank-up popup is given the current balance minus
	/// this.
	/// </summary>
	long prevCoin = 0;
	int prevVip = 0;

	bool isDarkMatter = false;
	int darkMatterCount = 0;
	bool isMining = false;

	private System.Action cbClose;

	void Start()
	{
		btnClose.SetEventOnClick( EventClose );
		btnOK.SetEventOnClick (EventClose);

		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
	}

	public override void OnExit()
	{
		ReleaseItem();
	}

	/// <summary>
	/// Returns the icon under the same prefab path it was taken with. Clearing the field keeps a
	/// second call from returning it again.
	/// </summary>
	void ReleaseItem()
	{
		// 종료랑 겹쳤는데.. 혹시 몰라서 예외처리.
		if (goItemIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goItemIcon);
			goItemIcon = null;
		}
	}

    /// <summary>
    /// _nIsGetType
    /// 0. 구매 1. 획득 2. 사용
    /// </summary>
    /// <param name="item_id"></param>
    /// <param name="item_count"></param>
    /// <param name="_nIsGetType"></param>
    /// <param name="_cbClose"></param>
    public void Set( int item_id, int item_count, int _nIsGetType, System.Action _cbClose = null )
	{
        isVipPopup = false;
		isDarkMatter = false;
		// Frees an icon left from an earlier call before a new one is taken.
		ReleaseItem();
		
		master_itemRow itemRow = Singleton<TableManager>.Instance.itemList.GetRow(item_id);
		// With no item row nothing new is shown and the close callback is not replaced.
		if (itemRow == null)
			return;

		goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmItemIcon);
		RewardIcon iconItem = goItemIcon.GetComponent<RewardIcon>();
		iconItem.SetItem(item_id, item_count);
		
		labelItemName.text = itemRow.name;
        // Only this overload passes the item row; setText case 2 reads it to tell an action-point
        // item.
        setText(_nIsGetType, itemRow);

        this.cbClose = _cbClose;
    }

    /// <summary>
    /// _nIsGetType
    /// 0. 구매 1. 획득 2. 사용
    /// </summary>
    /// <param name="equip_id"></param>
    /// <param name="item_count"></param>
    /// <param name="_nIsGetType"></param>
    /// <param name="_cbClose"></param>
    public void SetEquipment(int equip_id, int item_count, int _nIsGetType, System.Action _cbClose = null)
    {
        // Unlike Set, this leaves the VIP and dark matter flags as they were.
        ReleaseItem();

        master_equipmentRow equipRow = Singleton<TableManager>.Instance.equipmentList.GetRow(equip_id);
        if (equipRow == null)
            return;

        goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmItemIcon);
        RewardIcon iconItem = goItemIcon.GetComponent<RewardIcon>();
        iconItem.SetEquipment(equip_id, item_count);

        labelItemName.text = equipRow.name;
        setText(_nIsGetType);

        this.cbClose = _cbClose;
    }

    /// <summary>
    /// _nIsGetType
    /// 0. 구매 1. 획득 2. 사용
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="_nIsGetType"></param>
    /// <param name="_cbClose"></param>
    public void SetUnit(GachaUnit unit, int _nIsGetType, System.Action _cbClose = null)
    {
        ReleaseItem();

        master_unitRow unitRow = Singleton<TableManager>.Instance.unitList.GetRow(unit.unit_id);
        if (unitRow == null)
            return;

        goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmItemIcon);
        RewardIcon iconItem = goItemIcon.GetComponent<RewardIcon>();
        // Units are shown as a single copy with ability power 1, using the grade and sub grade
        // from the gacha result.
        iconItem.SetUnit(unit.unit_id, 1);
		iconItem.SetUnitGrade(unit.grade, unit.sub_grade);
		iconItem.SetAbilityPower(1);

			labelItemName.text = unitRow.name_ja;
        setText(_nIsGetType);

        // Overrides the description setText chose, so units show the purchased message for every
        // get type.
        labelDesc.text = SystemString.Get("msg_purchased");

        this.cbClose = _cbClose;
    }

    /// <summary>
    /// Only records state for EventClose; it shows nothing by itself.
    /// </summary>
    public void SetVip(int nPrevVip, long nPrevCoin)
	{
		isVipPopup = true;
		prevVip = nPrevVip;
		prevCoin = nPrevCoin;
	}

	public void SetMagicStoneFund(int dark_matter_count, List<PlayerFacility> facilityList)
	{
		string miningString = string.Empty;
		string miningResetString = string.Empty;

		darkMatterCount = dark_matter_count;

		// isMining is true for any non-empty list, even when every entry is skipped below.
		if (facilityList != null && facilityList.Count > 0)
		{
			string allocationString = string.Empty;
			string allocationResetString = string.Empty;

			for (int i = 0; i < facilityList.Count; ++i)
			{
				// Facilities with no valid_term are left out of both name lists.
				if (facilityList[i].valid_term == null || facilityList[i].valid_term.Length == 0)
					continue;

				master_facilityRow row = Singleton<TableManager>.Instance.facilityList.GetRow(facilityList[i].facility_id);

				// A facility flagged both created and updated is listed only as available. Names
				// are joined with " , ", so created facilities A and B give "A , B".
				if (facilityList[i].create)
				{
					if (allocationString.Length > 0)
						allocationString += " , ";

					if (row != null)
						allocationString += row.name;
				}
				else if (facilityList[i].update)
				{
					if (allocationResetString.Length > 0)
						allocationResetString += " , ";

					if (row != null)
						allocationResetString += row.name;
				}
			}

			miningString = allocationString;
			miningResetString = allocationResetString;
			isMining = true;
		}
		else
		{
			isMining = false;
		}

		// With dark matter, its message comes first and the mining message is shown from the
		// delegate passed with it, not at the same moment. Without dark matter, the mining message
		// is shown directly.
		if (darkMatterCount > 0)
		{
			isDarkMatter = true;
			darkMatterCount = dark_matter_count;
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SB.FormatStr(SystemString.Get("label_get_darkmatter"), darkMatterCount), delegate() 
																		{
																			if (isMining)
																			{
																				string miningMsg = string.Empty;
																				if (miningString.Length > 0)
																				{
																					miningMsg = SB.FormatStr(SystemString.Get("label_available_mining"), miningString);
																				}

																				if (miningResetString.Length > 0)
																				{
																					// The reset part goes on a new line. With only reset
																					// facilities, the message starts with that line
																					// break.
																					miningMsg += "\n";
																					miningMsg += SB.FormatStr(SystemString.Get("label_reset_mining"), miningResetString);
																				}

																				MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(miningMsg);
																			}
																		}
																		, true);
		}
		else
		{
			isDarkMatter = false;
			if (isMining)
			{
				string miningMsg = string.Empty;
				if (miningString.Length > 0)
				{
					miningMsg = SB.FormatStr(SystemString.Get("label_available_mining"), miningString);
				}

				if (miningResetString.Length > 0)
				{
					miningMsg += "\n";
					miningMsg += SB.FormatStr(SystemString.Get("label_reset_mining"), miningResetString);
				}

				MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(miningMsg);
			}
		}
    }

    /// <summary>
    /// Type 0 is purchase, 1 acquisition and 2 use. Any other value leaves both labels unchanged.
    /// </summary>
    void setText(int _nIsGetType, master_itemRow row = null)
    {
        switch (_nIsGetType)
        {
            case 0:
                m_labelTitle.text = SystemString.Get("word_buy_complete");
                labelDesc.text = SystemString.Get("msg_purchased");
                break;
            case 1:
                m_labelTitle.text = SystemString.Get("word_get_item");
                labelDesc.text = SystemString.Get("msg_get");
                break;
            case 2:
                m_labelTitle.text = SystemString.Get("word_use_complete");
                // row is null when this is called from SetEquipment or SetUnit, and then the
                // obtained message is shown.
                if (row != null && GD.ItemEffectType.toEnum(row.effect_type) == Item_EffectType.action_point)
                {
                    labelDesc.text = SystemString.Get("msg_used");
                }
                else
                    labelDesc.text = SystemString.Get("msg_get");
                break;
        }
    }

    void EventClose( GameObject go )
	{
        // vip + 1 has no row at the top VIP rank, so no rank-up popup is shown there.
        if (isVipPopup)
        {
            master_vipRow row = Singleton<TableManager>.Instance.vipList.GetRow(MonoSingleton<AccountManager>.Instance.MyPageData.vip + 1);
            if (row != null)
            {
                // If the rank rose, the popup gets the old rank and true; otherwise it gets the
                // current rank and false. The coin amount is the difference: 500 before and 1500
                // now gives 1000.
                if (prevVip < MonoSingleton<AccountManager>.Instance.MyPageData.vip)
                {
                    UIPopup_VipRankUp popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_VipRankUp>(PopupType.VipRankUp);
                    if (popup != null)
                    {
                        popup.Set(
                            prevVip,
                            MonoSingleton<AccountManager>.Instance.MyPageData.paid_pf_coin_1,
                            MonoSingleton<AccountManager>.Instance.MyPageData.paid_pf_coin_1 - prevCoin,
                            true);
                    }
                }
                else
                {
                    UIPopup_VipRankUp popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_VipRankUp>(PopupType.VipRankUp);
                    if (popup != null)
                    {
                        popup.Set(
                            MonoSingleton<AccountManager>.Instance.MyPageData.vip,
                            MonoSingleton<AccountManager>.Instance.MyPageData.paid_pf_coin_1,
                            MonoSingleton<AccountManager>.Instance.MyPageData.paid_pf_coin_1 - prevCoin,
                            false);
                    }
                }
            }
        }
        
        onClose();
    }

    void onClose()
    {
        // The callback runs before the popup closes.
        if(cbClose != null)
        {
            cbClose();
        }
        ClosePopup();
    }
}
