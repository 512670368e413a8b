/*
 * Popup listing every character from CharacterDataProcess.CharList as icons. Tapping an icon sends
 * that unit's id as the recommended unit under a transparent loading screen and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_ProfileFavoriteChange : UIPopup
{
	#region INSPECTOR
	[SerializeField] UILabel				m_labelCount;
	[SerializeField] UIRecycleScrollView	m_scrollView;
	[SerializeField] UIButton				m_btnClose;
	#endregion	// INSPECTOR

	List<UnitData>		m_listData;
	List<CharIcon>		m_listIcon;

	void Awake()
	{
		NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);
        GlobalUtils.SetUISound(this.gameObject);

        //AndroidCancel 
        NGUIExtensions.SoundCancel(m_btnClose);
	}
	

	public override void OnExit()
	{
		if( m_scrollView != null )
			m_scrollView.Destory();
	}

	public void Set()
	{
		// Copies the dictionary values into a list so that rows can be reached by index; they
		// appear in the dictionary's enumeration order.
		m_listData	= new List<UnitData>(MonoSingleton<CharacterDataProcess>.Instance.CharList.Values);
		m_labelCount.text	= SB.Str(m_listData.Count);

		m_scrollView.Init("UI/Prefab/Ico_CharaIcon", m_listData.Count, cbIconUpdate, true);
		m_scrollView.InitPosition(false);
		m_scrollView.panel.depth = m_depth+1;
	}

	void cbIconUpdate(GameObject _go, int _nIndex)
	{
		CharIcon	cIcon	= _go.GetComponent<CharIcon>();
		if( cIcon != null )
		{
			cIcon.Set(m_listData[_nIndex], cbSelectIcon);
			cIcon.SetLevel(m_listData[_nIndex].Data.level);
			// No icon starts out selected, including on recycled rows.
			cIcon.SetSelect(false);
		}
	}

	void cbSelectIcon(UnitData _cData)
	{
		// The request is started but not waited for, so the popup closes at once.
		TransparentLoading.Process(false,
			MonoSingleton<APIRequest>.Instance.coPlayerUpdateRecommendUnit(_cData.Data.id));

		ClosePopup();
	}

	void EventClose(GameObject _go)
	{
		ClosePopup();
	}
}
