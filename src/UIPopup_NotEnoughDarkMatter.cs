/*
 * Tells the player dark matter is short. Set fills the title, the message, a tip formatted with
 * the fixed value 45 and the button text. The payment button opens the VIP shop, and Close and OK
 * both close the popup.
 */
using UnityEngine;

public class UIPopup_NotEnoughDarkMatter : UIPopup
{
	[SerializeField] private UILabel m_labelTitle;
	[SerializeField] private UILabel m_labelContent;
	[SerializeField] private UILabel m_labelTip;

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

	public void Set()
	{
		m_labelTitle.text = SystemString.Get("word_darkmatter_shortage");
		m_labelContent.text = SystemString.Get("msg_darkmatter_shortage");
		m_labelTip.text = SB.FormatStr(SystemString.Get("msg_darkmatter_acquisition_tip"), 45);
		m_labelPayment.text = SystemString.Get("label_get_darkmatter_button");

	}
	void EventClose(GameObject _go)
	{
		ClosePopup();
	}
	void EventPayment(GameObject _go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop);		
	}
}
