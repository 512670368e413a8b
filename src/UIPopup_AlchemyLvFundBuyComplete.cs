/*
 * Notice that the level fund purchase is complete. Set takes no data and only fills fixed
 * localized texts. The close and OK buttons both route to EventOk, which closes the popup without
 * any further step.
 */
using UnityEngine;

public class UIPopup_AlchemyLvFundBuyComplete : UIPopup {
	[SerializeField] private UILabel m_labelTitle;
	[SerializeField] private UILabel m_labelContent;
	
	[SerializeField] private UIButton m_btnClose;
	[SerializeField] private UIButton m_btnOk;
	[SerializeField] private UILabel m_labelOk;


	#region // MonoBehaviours
	void Awake( )
	{
		NGUIExtensions.SetEventOnClick( m_btnClose, EventOk );

		NGUIExtensions.SetEventOnClick( m_btnOk, EventOk );
		
		GlobalUtils.SetUISound( this.gameObject );
		NGUIExtensions.SoundCancel( m_btnClose );
	}
	#endregion // MonoBehaviours

	// 연금술 적용 완료
	public void Set()
	{
		m_labelTitle.text = SystemString.Get( "word_buy_complete" );
		m_labelContent.text = SystemString.Get( "msg_buy_level_fund" );
		m_labelOk.text = SystemString.Get( "word_ok" );
	}

	void EventOk( GameObject _go )
	{
		// 팝업 닫기
		ClosePopup(false);
	}

}
