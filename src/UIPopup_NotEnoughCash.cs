/*
 * Tells the player they lack cash. Set writes the title, a message formatted with nCash and the
 * payment button text. The payment button opens the VIP shop with the platform_coin menu, and both
 * Close and OK only close the popup.
 */
using UnityEngine;

public class UIPopup_NotEnoughCash : UIPopup
{
	[SerializeField] private UILabel m_labelTitle;
	[SerializeField] private UILabel m_labelContent;

	[SerializeField] private UIButton m_btnClose;
	[SerializeField] private UIButton m_btnOk;
	[SerializeField] private UIButton m_btnPayment;
	[SerializeField] private UILabel m_labelPayment;

	void Awake()
	{
		m_btnClose.SetEventOnClick(EventClose);
		m_btnOk.SetEventOnClick(EventClose);
		m_btnPayment.SetEventOnClick(EventPayment);

		GlobalUtils.SetUISound(gameObject);
		m_btnClose.SoundCancel();
	}

	public void Set(long nCash, string paymentText = "")
	{
		m_labelTitle.text = SystemString.Get("word_not_enough_cash");
		m_labelContent.text = SB.FormatStr(SystemString.Get("msg_not_enough_cash2"), nCash);
		// An empty paymentText falls back to the word_paid_pf_coin_buy string.
		m_labelPayment.text = paymentText.Length > 0 ? paymentText : SystemString.Get("word_paid_pf_coin_buy");

	}
	void EventClose(GameObject _go)
	{
		ClosePopup();
	}
	void EventPayment(GameObject _go)
	{
		// The menu value is stored before the screen switch is requested.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = VipShopMenu.platform_coin;
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop);		
	}
}
