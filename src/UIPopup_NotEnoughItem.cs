/*
 * Tells the player an item is short and offers a how-to-get popup. Each Set overload fills the
 * shared texts and the item name, and for real items it also takes a pooled RewardIcon; both
 * overloads store the index in mItemIndex. EventHowToGet opens ItemHowToGet with that index and
 * closes this popup. OnExit returns the icon to the pool.
 */
using System;
using UnityEngine;

public class UIPopup_NotEnoughItem : UIPopup
{
	[SerializeField] private UILabel m_labelTitle;
	[SerializeField] private UIButton m_btnClose;
	[SerializeField] private UIButton m_btnOk;
	[SerializeField] private UIButton m_btnHowToGet;
	[SerializeField] private UILabel m_labelOk;
	[SerializeField] private UILabel m_labelHowToGet;
	[SerializeField] private GameObject m_goIconRoot;
	[SerializeField] private UILabel m_labelName;
	/// <summary>
	/// Pooled icon, or null when none is shown, so OnExit returns only what was taken.
	/// </summary>
	private GameObject m_goItemIcon;
	private int mItemIndex;
	private ItemBase mItemBase;

	void Awake()
	{
		m_btnClose.SetEventOnClick(EventClose);
		m_btnOk.SetEventOnClick(EventClose);
		m_btnHowToGet.SetEventOnClick(EventHowToGet);
		GlobalUtils.SetUISound(gameObject);
		m_btnClose.SoundCancel();
	}
	public override void OnExit ()
	{
		if(m_goItemIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", m_goItemIcon);
			m_goItemIcon = null;
		}
	}
	private void setPublicUI()
	{
		m_labelOk.text = SystemString.Get("word_ok");
		m_labelTitle.text = SystemString.Get("word_not_enough_item");
		m_labelHowToGet.text = SystemString.Get("word_get_method");
	}

	public void Set(ItemBase _cData)
	{
		mItemIndex = _cData.ItemIndex;
		setPublicUI();
		m_labelName.text = _cData.Name;
		m_goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", m_goIconRoot);
		RewardIcon icon = m_goItemIcon.GetComponent<RewardIcon>();
		// Tapping the icon calls GlobalUtils' cbTabItemDetail.
		icon.SetItem(_cData.ItemIndex, _cData.Count, Singleton<GlobalUtils>.Instance.cbTabItemDetail);
	}
	/// <summary>
	/// Called with an item table id, or with _bIsCoin true for gold, in which case _nIndex is not
	/// read.
	/// </summary>
	public void Set(long _nIndex, bool _bIsCoin = false)
	{
		setPublicUI();
		if(_bIsCoin == false)
		{
			master_itemRow _itemBase = TableManager.Instance.itemList.GetRow(_nIndex);
			m_labelName.text = _itemBase.name;
			// The long id is narrowed to int for mItemIndex and for the icon, which shows a count
			// of 0.
			mItemIndex = (int)_nIndex;
			m_goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", m_goIconRoot);
			RewardIcon icon = m_goItemIcon.GetComponent<RewardIcon>();
			icon.SetItem(mItemIndex, 0, Singleton<GlobalUtils>.Instance.cbTabItemDetail);
		}
		else
		{
			// Gold has no icon and no item index, so "how to get" finds no item row.
			mItemIndex = 0;
			m_labelName.text = SB.FormatStr(SystemString.Get("label_not_enough"), "Gold ");
		}
	}

	void EventClose(GameObject _go)
	{
		ClosePopup();
	}
	void EventHowToGet(GameObject _go)
	{
		UIPopup_ItemHowToGet popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemHowToGet>(PopupType.ItemHowToGet);
		if(popup != null)
		{
			// The new popup receives the item index before this one closes.
			popup.SetItem(mItemIndex);
		}
		ClosePopup();
	}
}
