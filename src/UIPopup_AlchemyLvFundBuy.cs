/*
 * Confirmation popup for buying the alchemy level fund. Set puts the cost into the question text
 * and keeps the purchase action. OK runs that action and then closes. Cancel and Close only close,
 * so the action never runs on those paths.
 */
using UnityEngine;

public class UIPopup_AlchemyLvFundBuy : UIPopup {
	[SerializeField] private UILabel m_labelTitle;
	[SerializeField] private UILabel m_labelContent;
	
	[SerializeField] private UIButton m_btnClose;
	[SerializeField] private UIButton m_btnCancel;
	[SerializeField] private UILabel m_labelCancel;
	[SerializeField] private UIButton m_btnOk;
	[SerializeField] private UILabel m_labelOk;

	private System.Action m_Action;

	#region // MonoBehaviours
	void Awake( )
	{
		NGUIExtensions.SetEventOnClick( m_btnClose, EventClose );

		NGUIExtensions.SetEventOnClick( m_btnCancel, EventClose );

		NGUIExtensions.SetEventOnClick( m_btnOk, EventOk );
		
		GlobalUtils.SetUISound( this.gameObject );
		NGUIExtensions.SoundCancel( m_btnCancel );
		NGUIExtensions.SoundCancel( m_btnClose );
	}
	#endregion // MonoBehaviours

	public void Set(int _nCost, System.Action _Action)
	{
		m_Action = _Action; 
		m_labelTitle.text = SystemString.Get( "word_coin_collect" );
		m_labelContent.text = SB.FormatStr(SystemString.Get( "msg_alchemy_level_buy_question" ), _nCost);
		m_labelCancel.text = SystemString.Get( "word_cancel" );
		m_labelOk.text = SystemString.Get( "word_ok" );
	}

	void EventClose( GameObject _go )
	{
		ClosePopup(false);
	}

	void EventOk( GameObject _go )
	{

		// A null action is allowed; OK then only closes the popup.
		if (m_Action != null)
			m_Action.Invoke();

		// 팝업 닫기
		ClosePopup(false);
	}

}
