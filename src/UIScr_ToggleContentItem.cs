/*
 * Builds one labelled toggle in a recycled list. Clicking it reports the index stored in its data.
 * The toggle's group and selection are set from outside through setToggleGroup and setSelect.
 */
using System;
using UnityEngine;

public class UIScr_ToggleContentItem : UIRecycleScrollItem
{
	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private UIToggle m_toggle;

	private cToggleContentData m_cData;

	private Action<int> m_Action;

	public override void OnReleaseUIResources()
	{
		// Switching the toggle off on release means a reused row does not carry over the previous
		// selection.
		m_toggle.value = false;
	}

	private void Awake()
	{
		m_toggle.SetEventOnClick(EventToggle);
		GlobalUtils.SetUISound(base.gameObject);
	}

	public void Set(cToggleContentData _cData, int _nIndex, Action<int> _Action)
	{
		m_cData = _cData;
		m_Action = _Action;
		// Only the row at position 0 starts active.
		if (_nIndex == 0)
		{
			m_toggle.startsActive = true;
		}
		else
		{
			m_toggle.startsActive = false;
		}
		m_label.text = _cData.m_strLabel;
	}

	public void setToggleGroup(int _nIndex)
	{
		m_toggle.group = _nIndex;
	}

	public void setSelect(bool _bToggle)
	{
		m_toggle.value = _bToggle;
	}

	private void EventToggle(GameObject _go)
	{
		if (m_Action != null)
		{
			// The reported index comes from the data, not from the row position passed to Set.
			m_Action(m_cData.m_nIndex);
		}
	}
}
