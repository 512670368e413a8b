using UnityEngine;

/// <summary>
/// Says when something cached must be fetched again: due at first, then again once 'interval'
/// seconds have passed since SetRefreshed.
/// </summary>
public class TsRefreshTimer
{
	private float	m_fInterval;
	private float	m_fLastRefresh;
	private bool	m_bRefreshed	= false;

	public TsRefreshTimer(float interval)
	{
		m_fInterval	= interval;
	}

	public bool isHaveToRefresh
	{
		get
		{
			return !m_bRefreshed || Time.realtimeSinceStartup - m_fLastRefresh >= m_fInterval;
		}
	}

	public void SetRefreshed()
	{
		m_bRefreshed	= true;
		m_fLastRefresh	= Time.realtimeSinceStartup;
	}
}
