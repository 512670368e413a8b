/*
 * Shows one facility row of a player profile in a recycled scroll list, and Set empties its name
 * label and both description labels.
 */
using UnityEngine;

using System;

/// <summary>
/// Profile フレンド拠点アイテム
/// </summary>
public class UIScr_ProfileFacilityItem : UIRecycleScrollItem
{
	[SerializeField] private UILabel	m_labelName = null;
	[SerializeField] private UILabel	m_labelDesc01 = null;
	[SerializeField] private UILabel	m_labelDesc02 = null;

	private void Awake()
	{
	}

	//==============================
	// public;
	//==============================
	/// <summary>
	/// セット
	/// </summary>
	public void Set( PlayerProfileScreen.FacilityType _eType, int _nCount )
	{
		m_labelName.text = String.Empty;
		m_labelDesc01.text = String.Empty;
		m_labelDesc02.text = String.Empty;
	}
}
