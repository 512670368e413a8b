/*
 * Tells the player their VIP level is too low. Set fills four fixed texts, the payment button
 * opens the VIP shop, and Close and Cancel both close the popup with the cancel sound.
 */
using UnityEngine;

public class UIPopup_NotEnoughVipLv : UIPopup
{
	[SerializeField] private UILabel			m_labelTitle;
	[SerializeField] private UILabel			m_labelContent;
	[SerializeField] private UILabel			m_labelTip;

	[SerializeField] private UIButton			m_btnClose;
	[SerializeField] private UIButton			m_btnCancel;
	[SerializeField] private UILabel			m_labelCancel;
	[SerializeField] private UIButton			m_btnPayment;

	void Awake()
	{
		m_btnClose.SetEventOnClick(EventClose);
		m_btnCancel.SetEventOnClick(EventClose);
		m_btnPayment.SetEventOnClick(EventPayment);

		GlobalUtils.SetUISound(gameObject);
		m_btnCancel.SoundCancel();
		m_btnClose.SoundCancel();
	}

	public void Set()
	{
		m_labelTitle.text = SystemString.Get("msg_not_use");
		m_labelContent.text = SystemString.Get("msg_not_enough_vip");
		m_labelTip.text = SystemString.Get("msg_vip_rank_up_how");
		m_labelCancel.text = SystemString.Get("word_cancel");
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
