/*
 * Builds one tab of the server-list menu. Index 0 is the recommended tab. Every other index labels
 * a span of ten server numbers starting at that index. A click reports the tab's stored index.
 */
using System;
using UnityEngine;

public class UIScr_TitleServerListMenu : UIRecycleScrollItem
{
	[SerializeField]
	private UIToggle m_toggleMenu;

	[SerializeField]
	private UILabel m_labelName;

	private int m_nMenuIdx;

	private Action<int> m_Action;

	private void Awake()
	{
		m_toggleMenu.SetEventOnClick(EventSelect);
	}

	public void Set(int _nIndex, Action<int> _Action)
	{
		m_nMenuIdx = _nIndex;
		m_Action = _Action;
		if (_nIndex == 0)
		{
			m_labelName.text = SystemString.Get("word_recommended");
			return;
		}
		// Example: index 1 is labelled "1-10" and index 11 is labelled "11-20".
		int num = _nIndex + 9;
		m_labelName.text = $"{_nIndex}-{num}\n{SystemString.Get("word_server")}";
	}

	public void setSelect(int _nMenu)
	{
		// Only the tab whose index equals _nMenu is switched on; every other tab is switched off.
		if (m_nMenuIdx == _nMenu)
		{
			m_toggleMenu.value = true;
		}
		else
		{
			m_toggleMenu.value = false;
		}
	}

	private void EventSelect(GameObject _go)
	{
		if (m_Action != null)
		{
			m_Action(m_nMenuIdx);
		}
	}
}
