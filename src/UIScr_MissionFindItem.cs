/*
 * Shows one selectable entry in a toggle list. Set binds the label and callback and resets the
 * entry to unselected. A click copies the toggle state onto the background sprite and reports the
 * data's index to the caller.
 */
using UnityEngine;

public class UIScr_MissionFindItem : UIRecycleScrollItem
{
	[SerializeField] UILabel m_label = null;
	[SerializeField] UISprite m_sprIcon = null;
	[SerializeField] UIToggle m_toggle = null;
	[SerializeField] UISprite m_sprBG = null;

	cToggleContentData m_cData = null;
	System.Action<int> m_Action = null;

	void Awake()
	{
		m_toggle.SetEventOnClick( EventToggle );
		GlobalUtils.SetUISound( gameObject );
	}

	public void Set( cToggleContentData _cData, System.Action<int> _Action )
	{
		m_cData   = _cData;
		m_Action  = _Action;
		m_label.text = _cData.m_strLabel;
		// A reused row starts unselected; cbUpdateItem selects it when its type is chosen.
		setSelect( false );
	}

	public void setToggleGroup( int _nIndex )
	{
		// Rows given the same group number behave as one radio group, so selecting one clears the
		// others.
		m_toggle.group = _nIndex;
	}

	public void setSelect( bool _bSelect )
	{
		m_toggle.value = _bSelect;
		if( m_toggle.value )
		{
			m_sprBG.spriteName = "ui_btn_tap_02_01_on";
		}
		else
		{
			m_sprBG.spriteName = "ui_btn_tap_02_01_off";
		}
	}

	void EventToggle( GameObject _go )
	{
		// The callback receives m_cData.m_nIndex, which comes from the data and not from the row's
		// position.
		setSelect( m_toggle.value );
		if( m_Action != null ) m_Action( m_cData.m_nIndex );
	}
}
