/*
 * Popup that offers to buy match points for a given cash cost. It shows the purchase panel when
 * Cash_All covers the cost and the not-enough-cash panel otherwise. The two action buttons call
 * back with 0 or 1 and then close, while the cancel buttons just close.
 */
using UnityEngine;

public class UIPopup_PvPBuyMatchCount : UIPopup
{
	public UIButton btnClose;
	public UIButton btnMatchCount;
	public UIButton btnMatchCancel;
	public UIButton btnBuyCash;
	public UIButton btnBuyCaskCancel;

	public GameObject goBuyMatchCount;
	public GameObject goBuyCash;

	public UILabel labelTitle;
	public UILabel labelMatchCount1;
	public UILabel labelMatchCount2;
	public UILabel labelMatchCount2_NotEnough;

	public UILabel labelNotEnoughCash;

	System.Action<int>	callback;

	void Awake()
	{
		NGUIExtensions.SetEventOnClick(btnClose, EventClose);
		NGUIExtensions.SetEventOnClick(btnMatchCancel, EventClose);
		NGUIExtensions.SetEventOnClick(btnBuyCaskCancel, EventClose);

		NGUIExtensions.SetEventOnClick(btnMatchCount, EventMatchCount);
		NGUIExtensions.SetEventOnClick(btnBuyCash, EventBuyCash);

		labelTitle.text = SystemString.Get("msg_pvp_recovery_match_title");
		labelMatchCount1.text = SystemString.Get("msg_pvp_recovery_match_text01");
		labelNotEnoughCash.text = SystemString.Get("msg_not_enough_cash");

        GlobalUtils.SetUISound(this.gameObject);

        //AndroidCancel 
        NGUIExtensions.SoundCancel(btnClose);
        NGUIExtensions.SoundCancel(btnMatchCancel);
        NGUIExtensions.SoundCancel(btnBuyCaskCancel);
	}
	public void Set(System.Action<int> cb, int value)
	{
		// For example, with 50 cash and a value of 100, only goBuyCash is shown.
		bool bEnoughCash = MonoSingleton<AccountManager>.Instance.Cash_All >= value;

		goBuyMatchCount.SetActive(bEnoughCash);
		goBuyCash.SetActive(!bEnoughCash);

		labelMatchCount2.text = SB.FormatStr(SystemString.Get("msg_pvp_recovery_text02"), value);
		// Both panels get the same cost text, since only one of them is visible.
		labelMatchCount2_NotEnough.text = SB.FormatStr(SystemString.Get("msg_pvp_recovery_text02"), value);

		callback = cb;
	}

	void EventClose(GameObject go)
	{
		this.ClosePopup();
	}

	void EventMatchCount(GameObject go)
	{
		// Code 0 means buy. UIPopup_PvPBattleHistory.onEventMatch reads it as a request to add
		// points.
		if( callback != null )
			callback(0);

		this.ClosePopup();
	}

	void EventBuyCash(GameObject go)
	{
		// Code 1 means there is not enough cash.
		if( callback != null )
			callback(1);

		this.ClosePopup();
	}
}
