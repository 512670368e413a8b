/*
 * Result popup for a coin collection. Set fills the title and formats the result message with the
 * unit index and cash count it is given. The close and OK buttons both only close the popup, and
 * only the close button plays the cancel sound.
 */
using UnityEngine;

public class UIPopup_AlchemyDailyGet : UIPopup {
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

	public void Set(int _nUnitIdx, int _nCashCount)
	{
		m_labelTitle.text = SystemString.Get( "word_coin_collect" );
		m_labelContent.text = SB.FormatStr(SystemString.Get( "msg_coin_collect_result" ), _nUnitIdx, _nCashCount);
		m_labelOk.text = SystemString.Get( "word_ok" );

	}

	void EventClose( GameObject _go )
	{
		ClosePopup(false);
	}


}
