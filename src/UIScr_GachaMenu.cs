/*
 * One gacha menu entry: Set shows one of the cash, gold, pickup and auction roots by the data's
 * menu type and stores the list index. For auction and pickup it also starts a coroutine that
 * keeps a remaining-time label current. SetSelect turns the attached toggle on only for the
 * matching index, and a click passes the data and index to the callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIScr_GachaMenu : UIRecycleScrollItem
{
	public UIButton			btnSelect;
	public GameObject		goCash;
	public GameObject		goGold;
	public GameObject		goPickup;
	public GameObject		goAuction;

	private UIToggle		toggleMenu;

	public UILabel			m_labelFeaturedTimeLimit;
	public UILabel			m_labelPickUpTimeLimit;

	GachaData Data;
	Action<GachaData, int> callback = null;

	private GachaMenu		m_eMenu;
	private int				m_nMenuIdx;

	private Coroutine		m_coRemainTime;

	void OnDisable()
	{
		StopAllCoroutines();
	}

	void Awake()
	{
		btnSelect.SetEventOnClick(EventSelect);
		GlobalUtils.SetUISound(gameObject);

		toggleMenu = this.GetComponent<UIToggle>();
	}

	public void Set(GachaData data, Action<GachaData, int> cb, int _nIndex)
	{
		Data = data;
		m_nMenuIdx = _nIndex;

		GachaMenu eGachaMenu = GD.getGachaMenu(Data);

		goCash.SetActive(eGachaMenu == GachaMenu.cash);
		goGold.SetActive(eGachaMenu == GachaMenu.gold);
		goPickup.SetActive(eGachaMenu == GachaMenu.pickup);
		goAuction.SetActive(eGachaMenu == GachaMenu.auction);

		if (eGachaMenu == GachaMenu.auction || eGachaMenu ==GachaMenu.pickup)
		{
			// Stops the earlier countdown before starting a new one, so a reused item does not
			// keep an older one running.
			if (m_coRemainTime != null)
			{
				StopCoroutine(m_coRemainTime);
			}
			m_coRemainTime = StartCoroutine(coRemainTime(eGachaMenu));
		}

		callback = cb;
	}

	private IEnumerator coRemainTime(GachaMenu _eMenu)
	{
		string strValue = null;
		// finished_at is read with DateTime.Parse, which throws on text it cannot parse.
		DateTime dateFinish = DateTime.Parse(Data.finished_at);
		UILabel labelTime = null;

		if (_eMenu == GachaMenu.auction)
		{
			labelTime = m_labelFeaturedTimeLimit;
		}
		else if (_eMenu == GachaMenu.pickup)
		{
			labelTime = m_labelPickUpTimeLimit;
		}

		while (true)
		{
			// Refreshes every 10 seconds; once the finish time is no longer after server time, the
			// label is cleared and the loop ends.
			int nCheck = DateTime.Compare(dateFinish, MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime);

			if (nCheck <= 0)
			{
				labelTime.text = string.Empty;
				break;
			}

			TimeSpan span = dateFinish - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;

			// Shows whole days while at least one day remains, otherwise hours and minutes: 1 day
			// 5 hours shows the days text with 1, and 4 hours 30 minutes the hours text with 4 and
			// 30.
			if (span.Days > 0)
			{
				strValue = SB.FormatStr(SystemString.Get("msg_limit_time_days"), span.Days);
			}
			else
			{
				strValue = SB.FormatStr(SystemString.Get("msg_limit_time_hours"), span.Hours, span.Minutes);
			}

			labelTime.text = strValue;
			yield return new WaitForSeconds(10.0f);
		}
	}

	public void SetSelect(int _nIndex)
	{
		if (m_nMenuIdx == _nIndex)
		{
			toggleMenu.value = true;
		}
		else
		{
			toggleMenu.value = false;
		}
	}

	public override void OnReleaseUIResources()
	{
	}

	void EventSelect(GameObject go)
	{
		if(callback != null)
			callback(Data, m_nMenuIdx);
	}
}
