/*
 * Asks whether to leave the battle. Set stores the battle mode and builds the title, button labels
 * and description from system strings: a Quest description adds an elixir or AP refund line by
 * story type, and PvP adds a challenge-count line. Close and Cancel reopen the pause popup.
 * Retreat closes the popup and ends the battle through BattleFinish.
 */
using UnityEngine;

public class UIPopup_BattleRetreat : UIPopup
{
	[SerializeField]
	private UILabel					m_labelTitle			= null;
	[SerializeField]
	private UILabel					m_labelDesc				= null;
	[SerializeField]
	private UIButton				m_btnClose				= null;
	[SerializeField]
	private UIButton				m_btnCancel				= null;
	[SerializeField]
	private UILabel					m_labelCancel			= null;
	[SerializeField]
	private UIButton				m_btnRetreat			= null;
	[SerializeField]
	private UILabel					m_labelRetreat			= null;

	/// <summary>
	/// The mode passed to Set. EventRetreat switches on it, while the description in Set reads the
	/// static BattleManager.BattleMode instead.
	/// </summary>
	private BattleManager.BattleModeType m_eBattleType;

	private void Awake()
	{
		NGUIExtensions.SetEventOnClick( m_btnClose, EventClose );
		NGUIExtensions.SetEventOnClick( m_btnCancel, EventClose );
		NGUIExtensions.SetEventOnClick( m_btnRetreat, EventRetreat );

		GlobalUtils.SetUISound( gameObject );
		// Applied after SetUISound, so both buttons that go back play the cancel sound.
		m_btnClose.SoundCancel();
		m_btnCancel.SoundCancel();
	}

	public void Set(BattleManager.BattleModeType _eBattleType)
	{
		m_eBattleType		= _eBattleType;
		m_labelTitle.text	= SystemString.Get("word_retreat");
		m_labelCancel.text	= SystemString.Get("word_cancel");
		m_labelRetreat.text	= SystemString.Get("word_retreat");

		switch(BattleManager.BattleMode)
		{
			case BattleManager.BattleModeType.Quest:
				m_labelDesc.text = SystemString.Get("msg_mission_retreat");

				// The limit story type adds an elixir refund line; every other story type adds an
				// AP refund line.
				switch(BattleManager.StoryType)
				{
					case QuestAreaSelectScreen.Menu.limit:
						{
							m_labelDesc.text = m_labelDesc.text + "\n" + SystemString.Get("msg_retreat_elixir_return");

						}
						break;
					default:
						{
							m_labelDesc.text = m_labelDesc.text + "\n" + SystemString.Get("msg_retreat_ap_return");
						}
						break;
				}
				break;
			case BattleManager.BattleModeType.PvP:
				{
					m_labelDesc.text = SystemString.Get("msg_pvp_retreat");
					m_labelDesc.text = m_labelDesc.text + "\n" + SystemString.Get("msg_challenge_count_consumption");
				}
				break;
		}
	}

	private void EventClose(GameObject _go)
	{
		ClosePopup(false);
		// Backing out reopens the pause popup instead of resuming play directly.
		UIPopup_BattlePause oPopup = MonoSingletonDontDestroyed< UIPopupManager >.Instance.ShowPopup< UIPopup_BattlePause >( PopupType.BattlePause, true, false );
		if ( oPopup != null )
		{
			oPopup.Set();
		}
	}

	private void EventRetreat(GameObject _go)
	{
		ClosePopup(false);

		// Quest and PvP both end the battle with the same BattleFinish(false, false, 0.0f) call.
		// Any other mode only closes the popup.
		switch(m_eBattleType)
		{
			case BattleManager.BattleModeType.Quest:
				MonoSingleton< BattleManager >.Instance.BattleFinish( false, false, 0.0f );
				break;
			case BattleManager.BattleModeType.PvP:
				MonoSingleton< BattleManager >.Instance.BattleFinish( false, false, 0.0f );
				break;
		}
	}
}
