/*
 * Confirms an AP purchase: Set writes the title and a "+amount" message from system strings, and
 * both buttons close the popup.
 */
using UnityEngine;

public class UIPopup_BuyCompleteAP : UIPopup
{
	[SerializeField]
	private UILabel					m_labelTitle			= null;
	[SerializeField]
	private UILabel					m_labelDesc				= null;
	[SerializeField]
	private UIButton				m_btnOk					= null;
	[SerializeField]
	private UIButton				m_btnClose				= null;

	private void Awake()
	{
		NGUIExtensions.SetEventOnClick( m_btnClose, EventClose );
		NGUIExtensions.SetEventOnClick( m_btnOk, EventClose );
	}

	public void Set(int _nAP)
	{
		m_labelTitle.text	= SystemString.Get("word_buy_complete");// 구매 완료;

		// The plus sign, the formatted amount and the message are joined with no separator. An
		// amount of 50 gives "+" and NumberStr(50), followed directly by the purchase message.
		string strRepDesc	= SB.Str("+", SB.NumberStr(_nAP), SystemString.Get("msg_purchased"));// 이(가) 구매되었습니다패턴입니다
		m_labelDesc.text	= strRepDesc;
	}

	private void EventClose(GameObject _go)
	{
		ClosePopup(false);
	}
}
