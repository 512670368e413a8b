/*
 * Shows the outcome of a super alchemy cash run. Set fills the title and subtitle and puts the
 * cash amount into the coin message. Both buttons only close the popup.
 */
using UnityEngine;

public class UIPopup_AlchemySuperResult : UIPopup {
	[SerializeField] UILabel m_labelTitle;
	[SerializeField] UILabel m_labelSubTitle;
	[SerializeField] UILabel m_labelContent;
	
	[SerializeField] UIButton m_btnClose;
	[SerializeField] UIButton m_btnOk;
	[SerializeField] UILabel m_labelOk;

	#region // MonoBehaviours
	void Awake( )
	{
		NGUIExtensions.SetEventOnClick( m_btnClose, EventClose );

		NGUIExtensions.SetEventOnClick( m_btnOk, EventClose );
		
		GlobalUtils.SetUISound( this.gameObject );
		
		NGUIExtensions.SoundCancel( m_btnClose );
	}
	#endregion // MonoBehaviours

	public void Set(int _nCash)
	{
		m_labelTitle.text = SystemString.Get( "word_alchemy_super_cash_result" );
		m_labelSubTitle.text = SystemString.Get( "msg_alchemy_super_cash_success" );
		// The amount goes through SB.NumberStr before it is formatted, unlike the dark matter
		// result popup, which passes the raw int.
		var cash = SB.NumberStr(_nCash);
		m_labelContent.text = SB.FormatStr(SystemString.Get( "msg_coin_frequency" ), cash);
		m_labelOk.text = SystemString.Get( "word_ok" );

	}

	void EventClose( GameObject _go )
	{
		ClosePopup(false);
	}


}
