/*
 * Shows the player's missions in a recycled scroll list, with one tab per mission period and a set
 * of category filters. OnLoading fetches the mission list from the server, fills the filter with
 * every category and opens the persistent tab. Tab clicks go through EventMenu to SetMenu, which
 * resets the scroll target and calls RefreshList to rebuild the rows, badges and count label. The
 * filter list, the sorted list and the scroll target are shared state: the reward callback stores
 * a row for the next rebuild to scroll to, get-all claims from the sorted list, and the filter
 * popup replaces the filter and then rebuilds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MissionScreen : ScreenBase
{
	public UIButton btnBack;
	public UIButton btnGetAll;
	
	/// <summary>
	/// Tab toggles are indexed by MissionPeriodType value: SetMenu casts the clicked index to a
	/// period, and OnLoading selects entry (int)persistently.
	/// </summary>
	public UIToggle[] toggleMenu;
	/// <summary>
	/// Per-period badges use the same indexing; state 1 marks a period that has a claimable
	/// mission, and Release resets every badge to 0.
	/// </summary>
	public UIStateToggle[] toggleBadge;
	
	public UILabel  labelMissionTitle;
	public UILabel  labelMissionCount;

	public UIButton	btnSort;
	
	public UIRecycleScrollView scrollview;
	
	private MissionPeriodType menuState;
	/// <summary>
	/// This is the row to scroll to after the next rebuild; 0 means no scroll, so the first row is
	/// never targeted explicitly.
	/// </summary>
	private int m_nScrollValue = 0;

	private List<PlayerMissionData> sortedMissionList = new List<PlayerMissionData>();
	/// <summary>
	/// This is the active category filter; RefreshList adds a mission only when the mission's
	/// category is in this list.
	/// </summary>
	private List<SearchType> m_listSearch = new List<SearchType>();

	void Awake()
	{
		NGUIExtensions.SetEventOnClick(btnBack, EventBack);
		NGUIExtensions.SetEventOnClick(btnGetAll, EventGetAll);
		NGUIExtensions.SetEventOnClick(btnSort, EventFind);
		
		for (int i=0; i<toggleMenu.Length; ++i)
		{
			NGUIExtensions.SetEventOnClick(toggleMenu[i], EventMenu);
		}
		
		GlobalUtils.SetUISound(gameObject);
		NGUIExtensions.SoundCancel(btnBack);
	}

	public override void OnEnter()
	{

	}
	
	public override void OnExit()
	{
		// Clearing the filter makes the next OnLoading refill it with every category.
		m_nScrollValue = 0;
		Release();
		m_listSearch.Clear();
	}

	public void Release()
	{
		for (int i=0; i<toggleBadge.Length; ++i)
		{
			toggleBadge[i].SetToggleState(0);
		}

		if (scrollview != null)
		{
			scrollview.Destory();
		}
	}

	void EventBack(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen();
	}

	public override IEnumerator OnLoading()
	{
		yield return new WaitForEndOfFrame();

		yield return MonoSingleton<APIRequest>.Instance.coMissionGetPlayerMissionList();
		// The filter is filled only when it is empty; SetMenu below refills it anyway for the
		// persistent tab.
		if (0 == m_listSearch.Count)
		{
			// None and End are bounds, so this loop adds Story through Player.
			for (byte i = (byte)SearchType.None + 1; i < (byte)SearchType.End; ++i)
			{
				m_listSearch.Add((SearchType)i);
			}
		}
		SetMenu((int)MissionPeriodType.persistently);
		for (int i=0; i<toggleMenu.Length; ++i)
		{
			toggleMenu[i].value = false;
		}

		toggleMenu[(int)MissionPeriodType.persistently].value = true;
	}
	
	/// <summary>
	/// A row calls this after a reward. It stores the position of the mission whose id matches, so
	/// the next RefreshList scrolls back to it; an id that is not in the list leaves the previous
	/// value.
	/// </summary>
	void cbGetRewardItem(int _nIdx)
	{
		// index를 검색 ..
		for (int nIdx = 0; nIdx < sortedMissionList.Count; ++nIdx)
		{
			if (_nIdx == sortedMissionList[nIdx].id)
			{
				m_nScrollValue = nIdx;
				break;
			}
		}
	}

	void EventListUpdate(GameObject go, int index)
	{
		UIScr_Mission item = go.GetComponent<UIScr_Mission>();
		if (item != null)
		{
			item.Set(sortedMissionList[index], cbGetRewardItem);
		}
	}

	void EventMenu(GameObject go)
	{
		for (int i=0; i<toggleMenu.Length; ++i)
		{
			if (toggleMenu[i].gameObject == go)
			{
				// Clicking the tab that is already shown returns early, so the list is not
				// rebuilt.
				if ((int)menuState == i)
				{
					return;
				}
				
				SetMenu(i);
				break;
			}
		}
		
		Debug.Log(menuState);
	}
	
	void SetMenu(int menuIndex)
	{
		m_nScrollValue = 0;
		menuState = (MissionPeriodType)menuIndex;
		// These two tabs drop any custom filter and show every category.
		if (MissionPeriodType.persistently == menuState || MissionPeriodType.event_mission == menuState)
		{
			m_listSearch.Clear();
			for (byte i = (byte)SearchType.None + 1; i < (byte)SearchType.End; ++i)
			{
				m_listSearch.Add((SearchType)i);
			}
		}
		// RefreshList runs only when menuIndex matches a toggle index, that is, when it is in
		// range.
		for (int i=0; i<toggleMenu.Length; ++i)
		{
			if (menuIndex == i) 
			{
				RefreshList(menuState);
				break;
			}
		}

		btnGetAll.SetActive(MissionPeriodType.history != menuState);
	}

	void RefreshList(MissionPeriodType type)
	{
		// Badges and the scroll view are cleared first; the badges are then set again from the
		// full mission list.
		Release();

		sortedMissionList.Clear();

		// 리스트를 돌면서 완료된 리스트는 히스토리에 보여주게 한다.
		List<PlayerMissionData> list = MonoSingleton<MissionDataProcess>.Instance.MissionDataList;
		for (int i = 0; i < list.Count; ++i)
		{
			// Achieved missions appear only on the history tab, whatever their period.
			if (list[i].status == (int)MissionStatus.Achieved)
			{
				// 완료 상태는 히스토리에 보여지도록 고정
				if (type == MissionPeriodType.history)
				{
					sortedMissionList.Add(list[i]);
				}
			}
			else
			{
				master_missionRow row = Singleton<TableManager>.Instance.missionList.GetRow(list[i].mission_id);
				if (row == null)
					continue;

				MissionPeriodType periodType = GD.MissionPeriodType.toEnum(row.period_type);

				if (periodType == MissionPeriodType.gacha)
				{
					// gacha 미션은 현재 보여주지 않음
					continue;
				}

				if (type == periodType)
				{
					// mission group에 따라 검색
					switch (row.mission_group_id)
					{
						case 16:	// 한정 이벤트 미션
						{
							// Find on an enum list returns None (0) when the value is absent, so
							// comparing the result with the sought value tests membership.
							SearchType search = m_listSearch.Find(x => x == SearchType.Limit);
							if (search == SearchType.Limit)
								sortedMissionList.Add(list[i]);
						}
							break;
						case (int)MissionGroupType.User:
						case (int)MissionGroupType.Deck:
						case (int)MissionGroupType.Deckcost:
						case (int)MissionGroupType.Largesize:
						case (int)MissionGroupType.UnitElement:
						case (int)MissionGroupType.Accumulate_Deck_Level:
						{
							SearchType search = m_listSearch.Find(x => x == SearchType.Unit);
							if (search == SearchType.Unit)
								sortedMissionList.Add(list[i]);
						}
							break;

						case (int)MissionGroupType.LeagueColosseo:
						case (int)MissionGroupType.TeamColosseo:
						{
							SearchType search = m_listSearch.Find(x => x == SearchType.Colosseo);
							if (search == SearchType.Colosseo)
								sortedMissionList.Add(list[i]);
						}
							break;
						case (int)MissionGroupType.UnionLeague:
						{
							SearchType search = m_listSearch.Find(x => x == SearchType.Union);
							if (search == SearchType.Union)
								sortedMissionList.Add(list[i]);
						}
							break;
						case (int)MissionGroupType.UnionRaid:
						{
							SearchType search = m_listSearch.Find(x => x == SearchType.UnionRaid);
							if (search == SearchType.UnionRaid)
								sortedMissionList.Add(list[i]);
						}
							break;
						// Any other group counts as the Player category.
						default:
						{
							SearchType search = m_listSearch.Find(x => x == SearchType.Player);
							if (search == SearchType.Player)
								sortedMissionList.Add(list[i]);
						}
							break;
					}
				}

				// The badge uses the mission's own period, not the tab being shown, so a claimable
				// mission lights its period's badge whichever tab is open; periods beyond the
				// badge array are skipped.
				int type_int = (int)periodType;
				// 미션 달성시 휘장 뜨도록 하기
				if (list[i].status == (int)MissionStatus.Accomplish)
				{
					if (type_int < toggleBadge.Length)
					{
						toggleBadge[(int)periodType].SetToggleState(1);
					}
				}
			}
		}

		// 정렬을 한다. 달성 가능 여부 순으로
		sortedMissionList = sortedMissionList.OrderByDescending(x => x.status).ToList();

		// The sort above puts higher status values first, and OrderByDescending is stable, so ties
		// keep data order. Rows bind lazily through EventListUpdate, which indexes
		// sortedMissionList, so the list must not change without re-initialising the view.
		scrollview.Init("UI/Prefab/Scr_Mission", sortedMissionList.Count, EventListUpdate);
		scrollview.InitPosition(false);

		// The view scrolls only when a reward callback stored a non-zero row, after a 0.1 second
		// wait.
		if (m_nScrollValue != 0)
		{
			StartCoroutine(coDelayMoveScroll());
		}

		// The label shows the number of listed missions against the total mission count, which
		// includes achieved and filtered-out missions.
		labelMissionCount.text = SB.FormatStr(SystemString.Get("text_mission_progress"), sortedMissionList.Count, MonoSingleton<MissionDataProcess>.Instance.MissionDataList.Count);

		switch (type)
		{
		case MissionPeriodType.persistently:
		case MissionPeriodType.event_mission:
			btnSort.SetActive(false);
			break;
		default:
			btnSort.SetActive(false);
			break;
		}
	}

	private IEnumerator coDelayMoveScroll()
	{
		yield return new WaitForSeconds(0.1f);

		scrollview.MoveByItem(m_nScrollValue, scrollview.grid.cellHeight);
	}

	public void RefreshScreen()
	{
		RefreshList(menuState);
	}
	
	private void EventGetAll(GameObject go)
	{
		// Only claimable missions in the shown list are sent, so missions hidden by the tab or the
		// filter are not claimed.
		string strJoinMissionId = string.Empty;

		// 수령 가능 미션만 검색해서 구조
		for (int nIdx = 0; nIdx < sortedMissionList.Count; ++nIdx)
		{
			if (sortedMissionList[nIdx].status == (byte)MissionStatus.Accomplish)
			{
				strJoinMissionId += SB.Str(sortedMissionList[nIdx].mission_id, ",");
			}
		}

		if (strJoinMissionId.Length == 0)
			return;

		// For example, ids 5 and 9 joined as 5,9, become 5,9 once the trailing comma is trimmed.
		if (strJoinMissionId.Substring(strJoinMissionId.Length - 1) == ",")
		{
			// 맨 끝 문자가 ,면 없애야한다
			strJoinMissionId = strJoinMissionId.Remove(strJoinMissionId.Length - 1, 1);
		}

		Debug.Log(strJoinMissionId);

		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coMissionGetIncentive(strJoinMissionId));
	}

	void EventFind(GameObject _go)
	{
		UIPopup_MissionList popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_MissionList>(PopupType.MissionList);
		if (popup != null)
		{
			popup.Set(m_listSearch, cbSearchSelect);
		}
	}
	
	/// <summary>
	/// The popup's choice replaces the filter, and the current tab is rebuilt with the stored
	/// scroll row kept.
	/// </summary>
	void cbSearchSelect(List<SearchType> _listData)
	{
		m_listSearch.Clear();
		m_listSearch.AddRange(_listData);
		RefreshScreen();
	}

	/// <summary>
	/// None and End are bounds for the fill loops; no mission group maps to Story in RefreshList,
	/// so that category never selects a mission.
	/// </summary>
	public enum SearchType : byte
	{
		None = 0,
		Story,
		Limit,
		Unit,
		Colosseo,
		Union,
		UnionRaid,
		Player,

		End,
	}
}
