/*
 * Fills one special-shop row for an item pack gated by VIP level, and reports taps on it back to
 * the list. Set stores the pack row and the tap callback. It then compares the account's VIP level
 * with the pack's required level to decide whether to show the lock. For a pack with a purchase
 * limit, it searches the shop's sorted item list for this pack to show the bought and limit
 * counts. If the pack is not in that list, the row is marked sold out. The detail button opens a
 * pack-detail popup for the stored row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScr_SpecialShopVipItem : UIRecycleScrollItem
{
	[SerializeField]
	private UILabel m_labelVip;

	[SerializeField]
	private UILabel m_labelName;

	[SerializeField]
	private UILabel m_labelBuyCount;

	[SerializeField]
	private GameObject m_goLock;

	[SerializeField]
	private GameObject m_goNew;

	[SerializeField]
	private UILabel m_labelPrice;

	[SerializeField]
	private UIButton_Custom m_btnSelect;

	[SerializeField]
	private UILabel m_labelLock;

	[SerializeField]
	private UIButton m_btnDetail;

	[SerializeField]
	private UIStateToggle m_toggleImg;

	[SerializeField]
	private GameObject m_goSoldOut;

	private master_special_shop_item_packRow m_cData;

	private Action<bool, master_special_shop_item_packRow> m_Action;

	private void Awake()
	{
		m_btnDetail.SetEventOnClick(EventDetail);
	}

	private void OnEnable()
	{
		// Adding the handler in OnEnable and removing it in OnDisable keeps a single subscription
		// while the row is active, so a pooled row that is enabled again does not fire twice.
		m_btnSelect.m_ActionClick += EventClick;
	}

	private void OnDisable()
	{
		m_btnSelect.m_ActionClick -= EventClick;
	}

	public void Set(master_special_shop_item_packRow _cData, Action<bool, master_special_shop_item_packRow> _acClick)
	{
		m_cData = _cData;
		m_Action = _acClick;
		m_goNew.SetActive(value: false);
		m_goSoldOut.SetActive(value: false);
		// Example: account VIP 2 with buyable_vip_id 3 shows the lock, and the lock message is
		// formatted with 3.
		if (MonoSingleton<AccountManager>.Instance.MyPageData.vip < _cData.buyable_vip_id)
		{
			m_goLock.SetActive(value: true);
			m_labelLock.text = SB.FormatStr(SystemString.Get("msg_buy_vip_limit"), _cData.buyable_vip_id);
		}
		else
		{
			m_goLock.SetActive(value: false);
			m_labelLock.text = string.Empty;
			m_btnSelect.GetComponent<BoxCollider>().enabled = true;
		}
		m_labelVip.text = SB.Str("VIP", _cData.buyable_vip_id);
		// Toggle states are zero-based, so VIP 1 selects state 0.
		m_toggleImg.SetToggleState(_cData.buyable_vip_id - 1);
		m_labelName.text = SB.Str(SystemString.Get("word_special_set"));
		m_labelPrice.text = _cData.selling_token_count.ToString();
		// A pack with buyable_number 0 shows no count and skips the shop-list lookup below.
		if (_cData.buyable_number == 0)
		{
			m_labelBuyCount.text = string.Empty;
			return;
		}
		m_labelBuyCount.text = string.Empty;
		// Counts and the sold-out check apply only to packs the player's VIP level can reach, so a
		// locked limited pack keeps an empty count.
		if (MonoSingleton<AccountManager>.Instance.MyPageData.vip >= _cData.buyable_vip_id)
		{
			bool flag = false;
			List<SpecialShop_GetShopObjects.ShopData> sortedSpecialShopItemList = MonoSingleton<ShopDataProcess>.Instance.GetSortedSpecialShopItemList();
			for (int i = 0; i < sortedSpecialShopItemList.Count; i++)
			{
				// Entries with id 0 never match. If several entries match, the last one's counts
				// stay on the label.
				if (sortedSpecialShopItemList[i].id != 0 && _cData.id == sortedSpecialShopItemList[i].id)
				{
					flag = true;
					m_labelBuyCount.text = SB.FormatStr(SystemString.Get("msg_buy_count_limit"), sortedSpecialShopItemList[i].buy_count, sortedSpecialShopItemList[i].buyable_number);
				}
			}
			// When the pack is not found, the row shows 0 out of buyable_number, the select
			// collider is turned off so taps do nothing, and the sold-out overlay is shown.
			if (!flag)
			{
				Debug.Log(base.gameObject.name + " : " + _cData.buyable_vip_id + " : " + flag + " : Disable");
				m_labelBuyCount.text = SB.FormatStr(SystemString.Get("msg_buy_count_limit"), 0, _cData.buyable_number.ToString());
				m_btnSelect.GetComponent<BoxCollider>().enabled = false;
				m_goSoldOut.SetActive(value: true);
			}
		}
	}

	private void EventDetail(GameObject _go)
	{
		UIPopup_ItemPackDetail uIPopup_ItemPackDetail = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemPackDetail>(PopupType.ItemPackDetail);
		if (uIPopup_ItemPackDetail != null)
		{
			uIPopup_ItemPackDetail.Set(m_cData);
		}
	}

	private void EventClick()
	{
		if (m_Action != null)
		{
			m_Action(arg1: true, m_cData);
		}
	}

	private void EventPress()
	{
		if (m_Action != null)
		{
			m_Action(arg1: false, m_cData);
		}
	}
}
