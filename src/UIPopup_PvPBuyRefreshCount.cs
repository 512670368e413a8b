/*
 * Confirmation popup for spending cash on a refresh in PvP, the shop or quests. It picks a panel
 * by comparing cash with the cost, fills the title and descriptions from a string set chosen by
 * type, and calls back with 0 from OK or 1 from buy before closing.
 */
using UnityEngine;

public class UIPopup_PvPBuyRefreshCount : UIPopup
{
	/// <summary>
	/// Chooses which string keys fill the labels.
	/// </summary>
	public enum Type : byte
	{
		PvP = 0,
		Shop,
		Quest
	};

	/// <summary>What the callback gets: OK to spend on the refill, Buy to go to the coin shop.</summary>
	public enum ResultStatus
	{
		/// <summary>
		/// EventRefreshCount passes this value as 0, and EventBuyCash passes Buy as 1.
		/// </summary>
		OK = 0,
		Buy = 1,
	}

	#region INSPECTOR
	[SerializeField] UILabel		m_labelTitle;
	[SerializeField] UILabel		m_labelDesc01;
	[SerializeField] UILabel		m_labelDesc02;
	[SerializeField] UILabel		m_labelDesc03;
	[SerializeField] UILabel		m_labelDesc04;
	/// <summary>
	/// Index 0 is shown when cash covers the cost, and index 1 when it does not.
	/// </summary>
	[SerializeField] GameObject[]	m_goType;
	[SerializeField] UILabel		m_labelCashNotEnough;

	[SerializeField] UIButton		m_btnClose;
	[SerializeField] UIButton		m_btnCancel;
	[SerializeField] UIButton		m_btnOk;
	[SerializeField] UIButton		m_btnBuy;
	[SerializeField] UILabel		m_labelOk;
	#endregion	// INSPECTOR

	System.Action<int> callback;

	void Awake()
	{
		NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);
		NGUIExtensions.SetEventOnClick(m_btnCancel, EventClose);

		NGUIExtensions.SetEventOnClick(m_btnOk, EventRefreshCount);
		NGUIExtensions.SetEventOnClick(m_btnBuy, EventBuyCash);
        GlobalUtils.SetUISound(this.gameObject);

        //AndroidCancel 
        NGUIExtensions.SoundCancel(m_btnClose);
        NGUIExtensions.SoundCancel(m_btnCancel);
	}
	public void Set(Type _eType, System.Action<int> cb, int value)
	{
		// For example, with 30 cash and a value of 30, the comparison holds and panel 0 is shown.
		bool bEnoughCash = MonoSingleton<AccountManager>.Instance.Cash_All >= value;

		m_goType[0].SetActive(bEnoughCash);
		m_goType[1].SetActive(!bEnoughCash);

		// A type without a case leaves the title, the descriptions and the OK label unchanged.
		switch( _eType )
		{
			case Type.PvP:
				m_labelTitle.text		= SystemString.Get("msg_pvp_recovery_refresh_title");
				m_labelDesc01.text		= SystemString.Get("msg_pvp_recovery_refresh_text01");
				m_labelDesc02.text		= SB.FormatStr(SystemString.Get("msg_pvp_recovery_text02"), value);
				m_labelDesc03.text		= SystemString.Get("msg_pvp_recovery_refresh_text01");
				m_labelDesc04.text		= SB.FormatStr(SystemString.Get("msg_pvp_recovery_text02"), value);
				m_labelOk.text			= SystemString.Get("word_buy");
				break;
			case Type.Shop:
				m_labelTitle.text		= SystemString.Get("msg_item_update_buy_check");
				m_labelDesc01.text		= SystemString.Get("msg_shop_refresh");
				m_labelDesc02.text		= SB.FormatStr(SystemString.Get("msg_shop_refresh_using_stone"), value);
				m_labelDesc03.text		= SystemString.Get("msg_shop_refresh");
				m_labelDesc04.text		= SB.FormatStr(SystemString.Get("msg_shop_refresh_using_stone"), value);
				m_labelOk.text			= SystemString.Get("word_buy_ok");
				break;
			case Type.Quest:
				m_labelTitle.text		= SystemString.Get("msg_quest_recovery_refresh_title");
				m_labelDesc01.text		= SystemString.Get("msg_quest_recovery_text01");
				m_labelDesc02.text		= SB.FormatStr(SystemString.Get("msg_quest_recovery_text02"), value);
				m_labelDesc03.text		= SystemString.Get("msg_quest_recovery_text01");
				m_labelDesc04.text		= SB.FormatStr(SystemString.Get("msg_quest_recovery_text02"), value);
				m_labelOk.text			= SystemString.Get("word_buy");
				break;
		}

		// Set for every type after the switch, with the same value as the cost.
		m_labelCashNotEnough.text	= SB.FormatStr(SystemString.Get("msg_not_enough_cash"), value);

		callback = cb;
	}

	void EventClose(GameObject go)
	{
		this.ClosePopup();
	}

	void EventRefreshCount(GameObject go)
	{
		if( callback != null )
			callback(0);

		this.ClosePopup();
	}

	void EventBuyCash(GameObject go)
	{
		if( callback != null )
			callback(1);

		this.ClosePopup();
	}
}
