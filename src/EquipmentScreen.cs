/*
 * Runs a Unity screen that lists equipment pieces for the unit passed in through
 * ScreenManager.objSend, either the pieces the player owns or the table pieces the player lacks,
 * and lets the player equip, release or move a piece. A refresh fetches data through APIRequest,
 * builds one cSortData row per piece, filters the rows by effect type, sorts them and hands the
 * count to a recycling scroll view, which calls cbItemUpdate for each visible row. Selecting a row
 * fills the info panel and picks the equip or release button. Equip and release paths chain
 * APIRequest coroutines whose callbacks usually end by leaving the screen.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;

public class EquipmentScreen : ScreenBase
{
	/// <summary>
	/// Payload that OnLoading unboxes from ScreenManager.objSend: the unit id to equip, plus the
	/// piece sitting in the slot being replaced, or null when the target slot is empty.
	/// </summary>
	public struct S_Data
	{
		public int nUnitDataId;
		public PlayerUnitEquipment playerUnitEquipment;

		public S_Data(int UnitId, PlayerUnitEquipment playerUnitEquipment)
		{
			this.nUnitDataId = UnitId;
			this.playerUnitEquipment = playerUnitEquipment; 
		}
	};

	/// <summary>
	/// One list row. On the owned tab m_nID is the player equipment key and the date sorts use it;
	/// on the not-owned tab it is 0 and only m_nTableID is used for ordering.
	/// </summary>
	public class cSortData
	{
		public int m_nID;
		public int m_nTableID;
		public bool m_bIsEquip;
		public float m_fProficiency;
		public EquipmentBase m_cBase;
		public PlayerUnitEquipment m_cUnitEquip;
	}

	[SerializeField]
	private GameObject	m_goInfoRoot		= null;

	[SerializeField]
	private UIRecycleScrollView m_scrollView	= null;
	[SerializeField]
	private GameObject m_goInfoIconRoot		= null;

	[SerializeField]
	private UIToggle[] m_toggleMenu			= null;
	[SerializeField]
	private UIButton m_btnSort				= null;
	[SerializeField]
	private UIButton m_btnSearch			= null;
	[SerializeField]
	private UIButton[] m_btnGainMethod		= null;
	[SerializeField]
	private UIButton m_btnEquip				= null;
	[SerializeField]
	private UIButton m_btnRelease			= null;

	[SerializeField]
	private UIButton m_btnBack				= null;

	[SerializeField]
	private UILabel[] m_labelMenu			= null;
	[SerializeField]
	private UILabel m_labelSort				= null;
	[SerializeField]
	private UILabel m_labelSearch			= null;
	[SerializeField]
	private UILabel[] m_labelGainMethod		= null;
	[SerializeField]
	private UILabel m_labelEquip			= null;
	[SerializeField]
	private UILabel m_labelRelease			= null;

	[SerializeField]
	private UILabel m_labelMasterCnt		= null;
	[SerializeField]
	private UILabel m_labelCompleteCnt		= null;
	[SerializeField]
	private UILabel[] m_labelCnt			= null;

	[SerializeField]
	private UILabel m_labelItemTitle		= null;
	[SerializeField]
	private UISprite m_spIcon				= null;
	[SerializeField]
	private UILabel m_labelOwnCntTitle		= null;
	[SerializeField]
	private UILabel m_labelOwnCnt			= null;
	[SerializeField]
	private UILabel m_labelDontEquipCntTitle	= null;
	[SerializeField]
	private UILabel m_labelDontEquipCnt		= null;
	[SerializeField]
	private UILabel m_labelProficiencyTitle	= null;
	[SerializeField]
	private UILabel m_labelProficiencyCnt	= null;
	[SerializeField]
	private UISlider m_sliderProficiency	= null;
	[SerializeField]
	private GameObject	m_goMasterImg			= null;
	[SerializeField]
	private UILabel m_labelMasterEffTitle	= null;
	[SerializeField]
	private UILabel m_labelMasterEffCont	= null;

	[SerializeField]
	private GameObject[] m_goTabTypeInfoBtn = null;

	/// <summary>
	/// Filtered and sorted rows; the scroll view's row index is an index into this list, so it must
	/// not change without re-initialising the scroll view.
	/// </summary>
	private List<cSortData> m_listSortData	= new List<cSortData>();
	private List<EquipItemIcon> m_listItem	= new List<EquipItemIcon>();
	/// <summary>
	/// Icon of the highlighted row; equip, release and gain-method handlers read its item.
	/// </summary>
	private EquipItemIcon m_scrSelectedItem	= null;
	/// <summary>
	/// Separate pooled icon shown in the info panel, fetched again on every refresh and returned to
	/// the pool by setRelease.
	/// </summary>
	private EquipItemIcon m_scrInfoItem		= null;
	/// <summary>
	/// Effect types that pass the search filter; null until setPublic fills it, and cleared and
	/// nulled again in OnExit.
	/// </summary>
	private List<SearchType> m_listSearch	= null;
	/// <summary>
	/// Its byte value doubles as the index into m_toggleMenu and m_goTabTypeInfoBtn.
	/// </summary>
	private TabType m_eTabType				= TabType.Own;
	private SortType m_eSortType			= SortType.Basic;
	private bool m_bIsAscending				= true;

	public UILabel	labelOwnMasterCount			= null;
	public UILabel	labelDontOwnCount			= null;
	public UILabel	labelMsgNoselect;

	public enum SearchType : byte
	{
		health = 0,
		strength,
		intelligence,
		agility,

		critical_hit_rate,
		critical_damage_rate,
		critical_hit_reduction_rate,
		critical_damage_reduction_rate,
		hit,
		evade,
		
		/// <summary>
		/// Count sentinel, not an effect: setPublic loops up to it and setSearchFilter uses it for
		/// rows whose effect text does not parse.
		/// </summary>
		End
	}

	public enum TabType : byte
	{
		Own = 0,
		NoOwn
	}

	public enum SortType : byte
	{
		Basic = 0,		// 장비일치후 프로피션시 내림차
		Equip_None,		// 장비 미일치
		Proficiency_Down,// 프로피션시 내림차
		Proficiency_Up,	// 프로피션시 올림차
		Recv_Date_Down,	// 획득시기 내림차
		Recv_Date_Up,	// 획득시기 올림차
	}

	private void Awake()
	{
		// Toggles may be left unassigned and are skipped; the buttons below are wired without a
		// null check and must all be assigned.
		for( int i = 0; i < m_toggleMenu.Length; i++ )
		{
			if( m_toggleMenu[i] == null )
				continue;

			m_toggleMenu[i].SetEventOnClick(EventToggleMenu);
		}
		m_btnSort.SetEventOnClick(EventSort);
		m_btnSearch.SetEventOnClick(EventSearch);
		m_btnGainMethod[0].SetEventOnClick(EventGainMethod);
		m_btnGainMethod[1].SetEventOnClick(EventGainMethod);
		m_btnEquip.SetEventOnClick(EventEquip);
		m_btnRelease.SetEventOnClick(EventRelease);

		m_btnBack.SetEventOnClick(EventBack);
		
		labelMsgNoselect.text = SystemString.Get("msg_select_equipment");
		GlobalUtils.SetUISound(this.gameObject);
		this.m_btnBack.SoundCancel();
	}

	/// <summary>
	/// I comp data loading.
	/// </summary>
	public override IEnumerator OnLoading()
	{
		// Every load starts on the owned tab, whatever tab was open before.
		m_eTabType = TabType.Own;

		// objSend must hold a boxed S_Data; unboxing null or any other type throws here.
		S_Data data = (S_Data)ScreenManager.Instance.objSend;
		m_nSelectUnitIdx = data.nUnitDataId;
		m_playerUnitEquipment = data.playerUnitEquipment;

		// Clears every toggle before setting the one for the current tab so exactly one tab shows
		// as active.
		for( int i = 0; i < m_toggleMenu.Length; i++ )
		{
			m_toggleMenu[i].value = false;
		}
		m_toggleMenu[(byte)m_eTabType].value = true;

		// Starts with the info panel hidden and the no-selection message shown until a row is
		// picked.
		setEnableInfo(false);
		setInfoEnable();

		switch( m_eTabType )
		{
			case TabType.Own:
			{
				yield return coRefreshScreenOwn();
			}break;

			case TabType.NoOwn:
			{
				yield return coRefreshScreenNoOwn();
			}break;
		}

		SetSortLabel(m_eSortType);
	}

	/// <summary>
	/// I comp on enter.
	/// </summary>
	public override void OnEnter()
	{
		Debug.Log("OnEnter By Accessories Equip");

		m_labelMenu[0].text = SystemString.Get("word_possession");
		m_labelMenu[1].text = SystemString.Get("word_dont_possession");
		m_labelSearch.text	= SystemString.Get("word_search");
		m_labelGainMethod[0].text	= SystemString.Get("word_get_method");
		m_labelGainMethod[1].text	= SystemString.Get("word_get_method");
		m_labelEquip.text	= SystemString.Get("word_equip");
		m_labelRelease.text	= SystemString.Get("word_separation");
		m_labelMasterCnt.text		= SystemString.Get("word_master_count");
		m_labelCompleteCnt.text		= SystemString.Get("word_complete_count");
	}

	/// <summary>
	/// I comp on exit.
	/// </summary>
	public override void OnExit()
	{
		Debug.Log("OnExit By Accessories Equip");

		// Dropping the filter list means the next refresh rebuilds it with every effect type, so a
		// search does not survive leaving the screen.
		m_listSearch.Clear();
		m_listSearch = null;

		setRelease();
	}

	private void setRelease()
	{
		// Returns the info icon to the pool under the same prefab path it was fetched with, then
		// clears both icon references so none of them points at a pooled object.
		if( m_scrInfoItem != null )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_EquipIcon", m_scrInfoItem.gameObject);
		}
		m_scrInfoItem = null;
		m_scrSelectedItem = null;

		if( m_scrollView != null )
			m_scrollView.Destory();
	}

	/// <summary>
	/// I comp refresh screen.
	/// </summary>
	public IEnumerator RefreshScreen()
	{
		// isSkipRefresh is a one-shot flag: the equip paths set it, the next call here does no
		// reload and only clears it, and the call after that reloads again.
		if( isSkipRefresh == false )
		{
			switch( m_eTabType )
			{
				case TabType.Own:
					{
						yield return coRefreshScreenOwn();
					}
					break;

				case TabType.NoOwn:
					{
						yield return coRefreshScreenNoOwn();
					}
					break;
			}
		}
		else
		{
			isSkipRefresh = false;
		}
	}

	/// <summary>
	/// I comp cb item update.
	/// </summary>
	private void cbItemUpdate(GameObject _go, int _nIndex)
	{
		// Called by the recycling scroll view with a pooled row object and the index of the row it
		// now shows.
		EquipItemIcon scrItem = _go.GetComponent<EquipItemIcon>();
		if( scrItem != null )
		{
			scrItem.Set(m_listSortData[_nIndex].m_cBase, cbSelected, m_listSortData[_nIndex].m_cUnitEquip);
			scrItem.setPlay(EquipItemIcon.ShowType.Inventory);
			scrItem.setEquip(m_listSortData[_nIndex].m_bIsEquip);
			scrItem.SetSize(0.85f);
			// A reused icon gives up the selection, so equip and release never act on the row it
			// shows now.
			if( scrItem == m_scrSelectedItem )
			{
				m_scrSelectedItem = null;
				setEnableInfo(false);
			}
			// Auto-selects the first row when nothing is selected, so a fresh list or a re-sort
			// opens with row 0 shown in the info panel.
			if( m_scrSelectedItem == null && _nIndex == 0 )
			{
				cbSelected(scrItem);
			}
		}
	}

	private void setPublic()
	{
		// Each refresh first releases the previous info icon and scroll items, so the info icon
		// fetched later in the refresh is not stacked on an old one.
		setRelease();

		// Builds the default filter with every effect type from 0 up to, but not including, End.
		if( m_listSearch == null )
		{
			m_listSearch = new List<SearchType>();
			for( int i = 0; i < (int)SearchType.End; i++ )
			{
				m_listSearch.Add((SearchType)i);
			}
		}
		setInfoEnable();
	}

	private IEnumerator coRefreshScreenOwn()
	{
		setPublic();

		// Shows the info button that belongs to the owned tab and hides the one for the other tab.
		m_goTabTypeInfoBtn[0].SetActive(true);
		m_goTabTypeInfoBtn[1].SetActive(false);

		List<PlayerUnitEquipment> listUnitEquipList = new List<PlayerUnitEquipment>();
		List<UnitData> sortedCharList = new List<UnitData>(MonoSingleton<CharacterDataProcess>.Instance.CharList.Values);

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < sortedCharList.Count; i++)
		{
			sb.Append(sortedCharList[i].Data.id);
			if (i < sortedCharList.Count - 1)
			{
				sb.Append(",");
			}
		}

		List<PlayerUnitEquipment> currentEquipList = null;
		// Fetches the selected unit's equipment list; proficiency, master state and m_cUnitEquip
		// below come only from this list, so pieces equipped on other units get no proficiency
		// here.
		yield return MonoSingleton<APIRequest>.Instance.coUnitGetPlayerUnitEquipList(SB.Str(m_nSelectUnitIdx), 0, (x) =>
		{
			currentEquipList = x;
		});


		// Gathers the equipment entries of every unit so the loop below can tell whether a piece
		// is equipped anywhere.
		for (int i = 0; i < sortedCharList.Count; i++)
		{
			if (sortedCharList[i] == null)
			{
				continue;
			}

			for (int j = 0; j < sortedCharList[i].EquipmentList.Length; j++)
			{
				if (sortedCharList[i].EquipmentList[j] == null)
				{
					continue;
				}

				listUnitEquipList.Add(sortedCharList[i].EquipmentList[j]);
			}
		}

		yield return MonoSingleton<APIRequest>.Instance.coPlayerGetEquipmentList();

		// Registers each gathered entry with EquipmentDataProcess under its unit id, which
		// getUnitEquipList then reads back for the selected unit.
		for (int i = 0; i < listUnitEquipList.Count; i++)
		{
			MonoSingleton<EquipmentDataProcess>.Instance.setUnitEquipList(listUnitEquipList[i].player_unit_id, listUnitEquipList[i]);
		}

		int masterCount = 0;
		listSelectUnitEquip = MonoSingleton<EquipmentDataProcess>.Instance.getUnitEquipList(m_nSelectUnitIdx);

		List<cSortData> listData = new List<cSortData>();
		Dictionary<int, EquipmentBase> dicItem = MonoSingleton<EquipmentDataProcess>.Instance.getEquipment();
		foreach (var dic in dicItem)
		{
			cSortData cTempData = new cSortData();
			cTempData.m_nID = dic.Value.Data.id;					// key
			cTempData.m_nTableID = dic.Value.Data.equipment_id;		// tableID
			cTempData.m_cBase = dic.Value;							// 장비 정보
			cTempData.m_bIsEquip = false;

			// A row is marked equipped only when some unit holds the piece with is_equip == 1 and
			// the piece is also in the selected unit's list; for example a piece equipped on
			// another unit alone stays false.
			PlayerUnitEquipment cEquip = listUnitEquipList.Find(x => x.player_equipment_id == dic.Value.Data.id);
			if (cEquip != null && cEquip.is_equip == 1) // 해당 캐릭터 장착 체크
			{
				if (listSelectUnitEquip == null)
				{
					cTempData.m_bIsEquip = false;
				}
				else
				{
					PlayerUnitEquipment eCTemp = listSelectUnitEquip.Find(x => x.player_equipment_id == cEquip.player_equipment_id);
					if (eCTemp == null)
					{
						cTempData.m_bIsEquip = false;
					}
					else
					{
						cTempData.m_bIsEquip = true;
					}
				}
			}
			else
			{
				cTempData.m_bIsEquip = false;
			}

			cTempData.m_fProficiency = 0f;
			if (currentEquipList !=null)
			{				
				PlayerUnitEquipment cEquip2 = currentEquipList.Find(x => x.player_equipment_id == dic.Value.Data.id);
				if (cEquip2 != null)
				{
					cTempData.m_fProficiency = cEquip2.proficiency;      // 프로피션시
					// masterCount counts over all owned pieces before the search filter, while the
					// label's total uses the filtered row count.
					masterCount += cEquip2.is_master == TableCode.YesNo.YES ? 1 : 0;
					cTempData.m_cUnitEquip = cEquip2;
				}
			}		

			listData.Add(cTempData);
		}

		GameObject goInfoIcon		= MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_EquipIcon", m_goInfoIconRoot.transform);
		goInfoIcon.name				= "Ico_EquipIcon_Info";
		m_scrInfoItem				= goInfoIcon.GetComponent<EquipItemIcon>();

		setSearchFilter(listData);
		setSort(m_eSortType);

		m_scrollView.Init("UI/Prefab/Ico_EquipIcon", m_listSortData.Count, cbItemUpdate);
		m_scrollView.InitPosition(false);

		labelOwnMasterCount.text = SB.FormatStr(SystemString.Get("label_equipment_count"), masterCount, m_listSortData.Count);
	}

	private IEnumerator coRefreshScreenNoOwn()
	{
		setPublic();

		m_goTabTypeInfoBtn[0].SetActive(false);
		m_goTabTypeInfoBtn[1].SetActive(true);

		yield return MonoSingleton<APIRequest>.Instance.coPlayerGetEquipmentList();

		Dictionary<int, EquipmentBase> dicItem	= MonoSingleton<EquipmentDataProcess>.Instance.getEquipment();
		List<int> equippedIds = new List<int>();
		// Collects the table equipment_id of every owned piece; table rows whose key matches one
		// of them are left out below, so only never-owned pieces are listed.
		foreach (var kv in dicItem.GCFreeIterator())
        {
			equippedIds.Add(kv.Value.Data.equipment_id);
        }

		List<master_equipmentRow> listRow = new List<master_equipmentRow>();
		foreach (KeyValuePair<int, master_equipmentRow> pair in Singleton<TableManager>.Instance.equipmentList.Data)
		{
			if (equippedIds.Contains(pair.Key))
				continue;

			listRow.Add(pair.Value);
		}

		List<cSortData> listData = new List<cSortData>();
		for( int i = 0; i < listRow.Count; i++ )
		{
			PlayerEquipment cPlayerEquip	= new PlayerEquipment();
			cPlayerEquip.player_id			= MonoSingleton<AccountManager>.Instance.UserID;
			cPlayerEquip.equipment_id		= listRow[i].id;

			EquipmentBase cBase				= new EquipmentBase(cPlayerEquip);
			cSortData cTempData				= new cSortData();
			cTempData.m_nID					= 0;							// key
			cTempData.m_nTableID			= listRow[i].id;				// tableID
			cTempData.m_cBase				= cBase;						// 장비 정보
			cTempData.m_bIsEquip			= false;
			cTempData.m_fProficiency		= 0;							// 프로피션시

			listData.Add(cTempData);
		}

		GameObject goInfoIcon		= MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_EquipIcon", m_goInfoIconRoot.transform);
		goInfoIcon.name				= "Ico_EquipIcon_Info";
		m_scrInfoItem				= goInfoIcon.GetComponent<EquipItemIcon>();

		setSearchFilter(listData);
		setSort(m_eSortType);

		m_scrollView.Init("UI/Prefab/Ico_EquipIcon", m_listSortData.Count, cbItemUpdate);
		m_scrollView.InitPosition(false);

		// The not-owned tab always shows 0 mastered against the filtered row count.
		labelDontOwnCount.text = SB.FormatStr(SystemString.Get("label_equipment_count"), 0, m_listSortData.Count);
	}

	private void setSearchFilter(List<cSortData> _listData)
	{
		// Rebuilds m_listSortData from scratch, keeping only rows whose effect type is in
		// m_listSearch.
		m_listSortData.Clear();
		for( int i = 0; i < _listData.Count; i++ )
		{
			if( _listData[i] == null )
				continue;

			master_equipmentRow cTemp	= Singleton<TableManager>.Instance.equipmentList.GetRow(_listData[i].m_nTableID);
			SearchType eType			= SearchType.End;
			try
			{
				// Matches the table's English effect text to a SearchType ignoring case; text that
				// matches no name throws and falls back to End, which the default filter does not
				// contain, so such rows are hidden.
				eType					= (SearchType)Enum.Parse(typeof(SearchType), cTemp.effect_type_en, true);
			}
			catch( Exception )
			{
				eType					= SearchType.End;
			}

			// The loop does not stop at the first match, so a type listed twice in m_listSearch
			// adds the row twice.
			for( int j = 0; j < m_listSearch.Count; j++ )
			{
				if( m_listSearch[j] == eType )
				{
					m_listSortData.Add(_listData[i]);
				}
			}
		}
	}

	/// <summary>
	/// Compares only the equipped flag. With _bAscending false an equipped x against an unequipped
	/// y gives -1, so equipped rows come first; with true the unequipped rows come first.
	/// </summary>
	private int getSortEquip(bool _bAscending, cSortData x, cSortData y)
	{
		int nRt = 0;
		// 내림
		if( _bAscending == false )
		{
			if( x.m_bIsEquip == y.m_bIsEquip )
			{
				nRt = 0;
			}
			else if( x.m_bIsEquip == false && y.m_bIsEquip == true )
			{
				nRt = 1;
			}
			else if( x.m_bIsEquip == true && y.m_bIsEquip == false )
			{
				nRt = -1;
			}
		}
		// 오름
		else
		{
			if( x.m_bIsEquip == y.m_bIsEquip )
			{
				nRt = 0;
			}
			else if( x.m_bIsEquip == false && y.m_bIsEquip == true )
			{
				nRt = -1;
			}
			else if( x.m_bIsEquip == true && y.m_bIsEquip == false )
			{
				nRt = 1;
			}
		}

		return nRt;
	}

	/// <summary>
	/// Orders by m_fProficiency; false puts the higher value first, e.g. 80 before 30, and true the
	/// lower.
	/// </summary>
	private int getSortProficiency(bool _bAscending, cSortData x, cSortData y)
	{
		int nRt = 0;
		// 내림
		if( _bAscending == false )
		{
			nRt = (y.m_fProficiency.CompareTo(x.m_fProficiency));
		}
		// 오름
		else
		{
			nRt = (x.m_fProficiency.CompareTo(y.m_fProficiency));
		}
		return nRt;
	}

	/// <summary>
	/// Orders by m_nID, the player equipment key; false puts the larger key first.
	/// </summary>
	private int getSortDate(bool _bAscending, cSortData x, cSortData y)
	{
		int nRt = 0;
		// 내림
		if( _bAscending == false )
		{
			nRt = (y.m_nID.CompareTo(x.m_nID));
		}
		// 오름
		else
		{
			nRt = (x.m_nID.CompareTo(y.m_nID));
		}
		return nRt;
	}

	/// <summary>
	/// Stores the sort type, refreshes the label and reorders m_listSortData in place, without
	/// refetching data.
	/// </summary>
	private void setSort(SortType _eType)
	{
		m_eSortType = _eType;
		SetSortLabel(m_eSortType);
		// List.Sort is not stable, so rows equal on every key used below may appear in any order.
		m_listSortData.Sort((x, y) =>
		{
			int nRt = 0;
			if (x == null || y == null)
				return 0;

			switch (m_eTabType)
			{
				case TabType.Own:
					{
						switch (m_eSortType)
						{
							// Basic: equipped rows first, then higher proficiency, then larger
							// m_nID.
							case SortType.Basic:
								{
									nRt = getSortEquip(false, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortProficiency(false, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortDate(false, x, y);
								}
								break;

							// Equip_None: same as Basic except unequipped rows come first.
							case SortType.Equip_None:
								{
									nRt = getSortEquip(true, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortProficiency(false, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortDate(false, x, y);
								}
								break;

							case SortType.Proficiency_Down:
								{
									nRt = getSortProficiency(false, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortEquip(false, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortDate(false, x, y);
								}
								break;

							case SortType.Proficiency_Up:
								{
									nRt = getSortProficiency(true, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortEquip(false, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortDate(false, x, y);
								}
								break;

							case SortType.Recv_Date_Down:
								{
									nRt = getSortDate(false, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortEquip(false, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortProficiency(false, x, y);
									nRt = (y.m_nID.CompareTo(x.m_nID));
								}
								break;

							case SortType.Recv_Date_Up:
								{
									nRt = getSortDate(true, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortEquip(false, x, y);
									if (nRt != 0)
									{
										return nRt;
									}

									nRt = getSortProficiency(false, x, y);
								}
								break;
						}
					}
					break;

				// The not-owned tab ignores the chosen sort type and orders by table id, largest
				// first.
				case TabType.NoOwn:
					{
						nRt = (y.m_nTableID.CompareTo(x.m_nTableID));
					}
					break;
			}

			return nRt;
		});
	}

	/// <summary>
	/// Sets the fixed titles, then fills the info panel from the selected icon, or blanks it when
	/// nothing is selected.
	/// </summary>
	private void setInfoEnable()
	{
		string str = null;

		str						= String.Format("{0} :", SystemString.Get("word_possession_count"));	//  item data
		m_labelOwnCntTitle.text	= str;

		str						= String.Format("{0} :", SystemString.Get("word_dont_equip_count"));	//  item data
		m_labelDontEquipCntTitle.text	= str;

		m_labelProficiencyTitle.text	= SystemString.Get("word_proficiency");
		m_labelMasterEffTitle.text		= SystemString.Get("word_equipment_effect");

		if( m_scrSelectedItem != null )
		{
			master_equipmentRow	cEquipTable		= Singleton<TableManager>.Instance.equipmentList.GetRow(m_scrSelectedItem.getItem.Data.equipment_id);

			m_labelItemTitle.text				= m_scrSelectedItem.getItem.Name;
			m_scrInfoItem.setPlay(EquipItemIcon.ShowType.Info);
			m_spIcon.spriteName					= String.Empty;

			str									= string.Format("{0}", m_scrSelectedItem.getItem.Data.item_count);
			m_labelOwnCnt.text					= str;

			// Free count is owned count minus equipped count; for example 3 owned with 2 equipped
			// shows 1.
			int nValue							= m_scrSelectedItem.getItem.Data.item_count - m_scrSelectedItem.getItem.Data.equip_count;
			str									= string.Format("{0}", nValue);
			m_labelDontEquipCnt.text			= str;

			// Proficiency comes from the unit equipment the icon was set with; rows without one,
			// such as not-owned rows, show 0.
			if (m_scrSelectedItem.m_cUnitEquip == null)
				nValue = 0;
			else
				nValue = m_scrSelectedItem.m_cUnitEquip.proficiency;		// 프로피션시

			str									= string.Format("{0}/{1}", nValue, cEquipTable.proficiency);
			m_labelProficiencyCnt.text			= str;
			setProficiencySlider(nValue, cEquipTable.proficiency);
			m_labelMasterEffCont.text			= getItemEffectContent(cEquipTable);
		}
		else
		{
			m_labelItemTitle.text				= string.Empty;
			m_spIcon.spriteName					= string.Empty;
			m_labelOwnCnt.text					= string.Empty;
			m_labelDontEquipCnt.text			= string.Empty;
			m_labelProficiencyCnt.text			= "0/0";
			// A max of 100 with a current of 0 leaves the slider empty and the master image
			// hidden.
			setProficiencySlider(0, 100);
			m_labelMasterEffCont.text			= string.Empty;
		}
	}

	/// <summary>
	/// Builds the effect line: on the owned tab the effect name plus the piece's value, on the
	/// not-owned tab the name plus the table's min-to-max range.
	/// </summary>
	private string getItemEffectContent(master_equipmentRow _cItem)
	{
		StringBuilder sb    = new StringBuilder();
		sb.Append(_cItem.effect_type_ja);

		switch( m_eTabType )
		{
			case TabType.Own:
				{
					sb.Append(" + ");
					// The bracketed tags are NGUI colour markup; the value turns yellow once it
					// reaches or passes the table's maximum.
					if (_cItem.effect_value_max <= m_scrSelectedItem.getItem.Data.effect_value)
					{
						sb.Append("[ffff00]" + SB.FormatStr(SystemString.Get("label_normal_buff_stat"), m_scrSelectedItem.getItem.Data.effect_value) + "[-]");
					}
					else
					{
						sb.Append(SB.FormatStr(SystemString.Get("label_normal_buff_stat"), m_scrSelectedItem.getItem.Data.effect_value));
					}
				}
				break;

			case TabType.NoOwn:
				{
					sb.Append(" : ");
					sb.Append(SB.FormatStr(SystemString.Get("label_normal_buff_stat"), _cItem.effect_value_min));
					sb.Append(" ~ ");
					sb.Append(SB.FormatStr(SystemString.Get("label_normal_buff_stat"),_cItem.effect_value_max));
				}
				break;
		}

		return sb.ToString();
	}

	/// <summary>
	/// Sets the slider to current over max, e.g. 30 of 120 gives 0.25, and shows the master image
	/// only when current equals max exactly.
	/// </summary>
	private void setProficiencySlider(int _nCur, int _nMax)
	{
		// A zero max sets an empty slider instead of the NaN or infinity a float division by zero
		// would give.
		if (_nMax == 0)
		{
			m_sliderProficiency.value = 0f;
			m_goMasterImg.SetActive(false);
		}
		else
		{
			float fValue = (float)_nCur / (float)_nMax;
			m_sliderProficiency.value = fValue;

			if (_nCur == _nMax)
			{
				m_goMasterImg.SetActive(true);
			}
			else
			{
				m_goMasterImg.SetActive(false);
			}
		}
	}

	/// <summary>
	/// I comp set equip btn change.
	/// </summary>
	private void setEquipBtnChange(bool _bEquip)
	{
		// Shows exactly one of the equip and release buttons; true means equip.
		if( _bEquip )
		{
			m_btnEquip.gameObject.SetActive(true);
			m_btnRelease.gameObject.SetActive(false);
		}
		else
		{
			m_btnEquip.gameObject.SetActive(false);
			m_btnRelease.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Turns both equip and release on or off together, so after enabling, callers must call
	/// setEquipBtnChange to hide one of them.
	/// </summary>
	private void setEnableInfo(bool _bEnable)
	{
		m_goInfoRoot.SetActive(_bEnable);
		m_btnEquip.gameObject.SetActive(_bEnable);
		m_btnRelease.gameObject.SetActive(_bEnable);
		m_btnGainMethod[0].gameObject.SetActive(_bEnable);
		m_btnGainMethod[1].gameObject.SetActive(_bEnable);
		labelMsgNoselect.SetActive(!_bEnable);
	}

	/// <summary>
	/// I comp event toggle menu.
	/// </summary>
	private void EventToggleMenu(GameObject _go)
	{
		for( int i = 0; i < m_toggleMenu.Length; i++ )
		{
			if( m_toggleMenu[i] == null )
				continue;

			// The toggle's array index is cast to TabType, so the toggles must be in the enum's
			// order.
			if( (m_toggleMenu[i].gameObject == _go) == true )
			{
				m_eTabType		= (TabType)(byte)i;
				// Runs the refresh behind the transparent loading overlay; if isSkipRefresh is set
				// this click only clears it.
				TransparentLoading.Process(true, RefreshScreen());

				break;
			}
		}
	}
	
	private void EventSort(GameObject _go)
	{
		UIPopup_PresentSort popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PresentSort>(PopupType.PresentSort);
		if (popup != null)
		{
			// The popup gets the current sort as a byte and reports the choice back as an int
			// through cbSortSelect.
			popup.Set(SortMenu.Equipment, (byte)m_eSortType, (x) =>
			{
				cbSortSelect(x);
			});
		}
		SetSortLabel(m_eSortType);
	}

	private void SetSortLabel(SortType type)
	{
		// The label follows m_eSortType rather than the parameter; every caller here passes that
		// same field.
		switch (m_eSortType)
		{
			case SortType.Basic:
				m_labelSort.text = SystemString.Get("word_basic");
				break;
			case SortType.Equip_None:
				m_labelSort.text = SB.Str(SystemString.Get("word_equipment"));
				break;
			case SortType.Proficiency_Down:
				m_labelSort.text = SB.Str(SystemString.Get("word_proficiency"), SystemString.Get("word_descending"));
				break;
			case SortType.Proficiency_Up:
				m_labelSort.text = SB.Str(SystemString.Get("word_proficiency"), SystemString.Get("word_ascending"));
				break;
			case SortType.Recv_Date_Down:
				m_labelSort.text = SB.Str(SystemString.Get("word_recv_date"), SystemString.Get("word_descending"));
				break;
			case SortType.Recv_Date_Up:
				m_labelSort.text = SB.Str(SystemString.Get("word_recv_date"), SystemString.Get("word_ascending"));
				break;
		}
	}

	/// <summary>
	/// Re-sorts the rows already loaded and rebuilds the scroll view; the selection is cleared
	/// first so cbItemUpdate reselects row 0.
	/// </summary>
	private void cbSortSelect(int _nSortType)
	{
		m_eSortType				= (SortType)_nSortType;

		if( m_scrollView != null )
			m_scrollView.Destory();

		m_scrSelectedItem		= null;
		setSort(m_eSortType);
		m_scrollView.Init("UI/Prefab/Ico_EquipIcon", m_listSortData.Count, cbItemUpdate);
		m_scrollView.InitPosition(false);
	}

	private void EventSearch(GameObject _go)
	{
		UIPopup_EquipSearch popup	= MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_EquipSearch>(PopupType.EquipSearch);
		if( popup != null )
		{
			popup.Set(m_listSearch, cbSearchSelect);
		}
	}

	/// <summary>
	/// Copies the popup's choice into the kept list and reloads the current tab, since filtering
	/// happens while rows are built.
	/// </summary>
	private void cbSearchSelect(List<SearchType> _listData)
	{
		m_listSearch.Clear();
		m_listSearch.AddRange(_listData);

		TransparentLoading.Process(true, RefreshScreen());
	}

	private void EventGainMethod(GameObject _go)
	{
		UIPopup_AccHowToGet popup	= MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_AccHowToGet>(PopupType.AccHowToGet);
		if( popup != null )
		{
			popup.Set(m_scrSelectedItem.getItem);
		}
	}

	/// <summary>
	/// Id of the unit being equipped, taken from S_Data.
	/// </summary>
	int m_nSelectUnitIdx;
	/// <summary>
	/// Piece in the target slot that an equip must replace; null means equipping into an empty
	/// slot.
	/// </summary>
	PlayerUnitEquipment m_playerUnitEquipment;
	/// <summary>
	/// Selected unit's equipment as registered during the last owned-tab refresh.
	/// </summary>
	List<PlayerUnitEquipment> listSelectUnitEquip;

	/// <summary>
	/// I comp event equip.
	/// </summary>
	// 장착
	private void EventEquip(GameObject _go)
	{
		UnitData cData				= MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(m_nSelectUnitIdx);

		// Without a piece to replace, a unit with no empty slot cannot take another piece, so a
		// message is shown and nothing is sent.
		if( cData != null && m_playerUnitEquipment == null && !cData.isEmptyEquip)
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("msg_equipslot_full"));
			return;
		}

		bool equip = MonoSingleton<EquipmentDataProcess>.Instance.IsUnitEquip(m_nSelectUnitIdx, m_scrSelectedItem.getItem.Data.id);

		// 보유 수량과 캐릭터 장착 수량 체크
		int nValue					= m_scrSelectedItem.getItem.Data.item_count - m_scrSelectedItem.getItem.Data.equip_count;
		if( nValue > 0 && !(MonoSingleton<EquipmentDataProcess>.Instance.IsUnitEquip(m_scrSelectedItem.getItem.Data.id) && equip))
		{
			// 장착했음을 기록 한다.            
			if (m_playerUnitEquipment == null)
			{
				if (m_scrSelectedItem != null && m_scrSelectedItem.getItem.Data != null)
				{
					TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.
														coUnitSetEquipment(m_nSelectUnitIdx,
																			m_scrSelectedItem.getItem.Data.id,
																			EndSetEquipment));
				}
				else
				{
					MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox("Failed! equip");
				}
				// Clears the S_Data payload as soon as the request is started, before its callback
				// runs.
				MonoSingletonDontDestroyed<ScreenManager>.Instance.objSend = null;

			}
			else
			{
				// Skips the next refresh because EndEquipDirect_SetEquip goes on to set the piece
				// and leave the screen.
				isSkipRefresh = true;
                // 장비가 다른 캐릭터/같은 캐릭터에서 해당 직업에 착용한 장비라면 이를 착용해제 후 착용하는 경우. 다른 장비는 교체패치로 이어진다.
                for (int i = 0; i < listSelectUnitEquip.Count; i++)
				{
					// Detaches the slot's current piece only when it is in the selected unit's
					// list; its callback then equips the chosen piece.
					if (listSelectUnitEquip[i]?.id == m_playerUnitEquipment.id)
					{
						TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coUnitDetachEquipment(m_playerUnitEquipment, EndEquipDirect_SetEquip));
						break;
					}
				}
			}
		}
		else
		{
			UIPopup_EquipChange popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_EquipChange>(PopupType.EquipChange);
			if (popup != null)
			{
				if (m_playerUnitEquipment == null)
				{
					// The callback depends on whether a slot piece must be released first.
					popup.Set(cData, m_scrSelectedItem.getItem.Data.id, onChangeEquip);
				}
				else
				{
					popup.Set(cData, m_scrSelectedItem.getItem.Data.id, onReleaseAndChangeEquip);
				}
			}
		}
	}

	/// <summary>
	/// Callback from the change popup; src is the unit receiving the piece and dest the unit
	/// currently holding it.
	/// </summary>
	void onChangeEquip(UnitData src, UnitData dest, int equipment_id)
	{
		TransparentLoading.Process(true, coChangeEquipProcess(src, dest, equipment_id));
	}

	void onReleaseAndChangeEquip(UnitData src, UnitData dest, int equipment_id)
	{
		isSkipRefresh = true;
		TransparentLoading.Process(true, coReleaseAnChangeEquipProcess(src, dest, equipment_id));
	}

	/// <summary>
	/// Releases the slot piece from src, then detaches the piece from dest, then sets it on src;
	/// EndSetEquipment leaves the screen after the last step.
	/// </summary>
	private IEnumerator coReleaseAnChangeEquipProcess(UnitData src, UnitData dest, int equipment_id)
	{
		bool success = true;

		for (int i = 0; i < listSelectUnitEquip.Count; i++)
		{
			if (listSelectUnitEquip[i]?.id == m_playerUnitEquipment.id)
			{
				yield return MonoSingleton<APIRequest>.Instance.coUnitDetachEquipment(src.Data.id, m_playerUnitEquipment.player_equipment_id, m_scrSelectedItem);
				break;
			}
		}
		if (!success)
			yield break;
		// The slot is treated as empty from here, so later equip attempts do not try to release it
		// again.
		m_playerUnitEquipment = null;

		success = true;
		// success stays true only if the detach callback gets a non-null result; a null result
		// stops the chain before anything is set on src.
		yield return MonoSingleton<APIRequest>.Instance.coUnitDetachEquipment(dest.Data.id, equipment_id, m_scrSelectedItem, null, x => success &= x != null);
		if (!success)
			yield break;
		yield return MonoSingleton<APIRequest>.Instance.coUnitSetEquipment(src.Data.id, equipment_id, EndSetEquipment);		
	}

	/// <summary>
	/// Moves a piece into an empty slot: detach it from dest, and only if that returned a result,
	/// set it on src.
	/// </summary>
	private IEnumerator coChangeEquipProcess(UnitData src, UnitData dest, int equipment_id)
	{
		bool success = true;
		yield return MonoSingleton<APIRequest>.Instance.coUnitDetachEquipment(dest.Data.id, equipment_id, m_scrSelectedItem, null, x => success &= x != null);
		if (!success)
			yield break;
		yield return MonoSingleton<APIRequest>.Instance.coUnitSetEquipment(src.Data.id, equipment_id, EndSetEquipment);
	}

	bool isSkipRefresh = false;

	/// <summary>
	/// The flag argument is not read; any completed set leaves the screen.
	/// </summary>
	private void EndSetEquipment(int flag)
	{
		EventBack(null);
	}

	/// <summary>
	/// Callback after the slot piece is detached; a null result ends the chain with nothing
	/// equipped.
	/// </summary>
	private void EndEquipDirect_SetEquip(PlayerUnitEquipment playerUnitEquipment)
	{
		if (playerUnitEquipment == null)
			return;

		m_playerUnitEquipment = null;
		if (m_scrSelectedItem != null && m_scrSelectedItem.getItem.Data != null)
		{
			TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.
												coUnitSetEquipment(m_nSelectUnitIdx,
																	m_scrSelectedItem.getItem.Data.id,
																	EndSetEquipment));
		}
		else
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox("Failed! equip");
		}
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objSend = null;
	}

	/// <summary>
	/// Only rows carrying unit equipment can be released; the detach is sent for the unit that
	/// entry names.
	/// </summary>
	private void EventRelease(GameObject _go)
	{
		if (m_scrSelectedItem.m_cUnitEquip != null)
		{
		int nCharacterIdx = m_scrSelectedItem.m_cUnitEquip.player_unit_id;
			TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.
												coUnitDetachEquipment(nCharacterIdx,
																	m_scrSelectedItem.getItem.Data.id,
																	m_scrSelectedItem, EndDetachEquipment));
		}
	}

	/// <summary>
	/// Clears the replaced-slot piece after a release so a later equip takes the empty-slot path.
	/// </summary>
	private void EndDetachEquipment(EquipItemIcon icon)
	{
		m_playerUnitEquipment = null;
		if (icon == null)
			return;
	}

	/// <summary>
	/// I comp cb selected.
	/// </summary>
	private void cbSelected(EquipItemIcon _scrIcon)
	{
		// A null icon or one without an item hides the info panel and leaves the previous
		// selection in place.
		if( _scrIcon == null || _scrIcon.getItem == null )
		{
			setEnableInfo(false);
			return;
		}

		// Unhighlights the old icon before moving the selection so only one row shows as selected.
		if( m_scrSelectedItem != null )
		{
			m_scrSelectedItem.setSelected(false);
		}

		setEnableInfo(true);
		m_scrSelectedItem = _scrIcon;
		m_scrSelectedItem.setSelected(true);

		// The info icon gets the item without a selection callback, so clicking it does not change
		// the selection.
		m_scrInfoItem.Set(_scrIcon.getItem, null);
		setInfoEnable();

		bool bChangeBtn = true;
		// IsEquip is false when the piece is equipped on this unit: the release button shows then,
		// otherwise the equip button shows.
		bChangeBtn = m_scrSelectedItem.IsEquip(m_nSelectUnitIdx);
		setEquipBtnChange(bChangeBtn);
	}

	/// <summary>
	/// I comp event back.
	/// </summary>
	private void EventBack(GameObject _go)
	{
		// Goes back to the previous screen and then sets the character menu string for the
		// selected unit.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(true);
		MonoSingletonDontDestroyed<GD>.Instance.SetCharacterMenuString(4, m_nSelectUnitIdx);
	}
}
