/*
 * Shows the dark matter result. Set formats the flask coin message with the raw cash value it
 * receives. The close and OK buttons share EventClose and only close the popup, and only the close
 * button gets the cancel sound.
 */
using UnityEngine;

public class UIPopup_AlchemyDarkMatterResult : UIPopup {
	[SerializeField] UILabel m_labelTitle;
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
		m_labelTitle.text = SystemString.Get( "word_darkmatter_result" );
		m_labelContent.text = SB.FormatStr(SystemString.Get( "msg_flask_coin_frequency" ), _nCash);
		m_labelOk.text = SystemString.Get( "word_ok" );

	}

	void EventClose( GameObject _go )
	{
		ClosePopup(false);
	}


}
