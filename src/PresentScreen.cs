/*
 * Shows the player's received presents in three tabs (no time limit, time limit, received),
 * filtered by item category and split into pages of ten. Each refresh first empties the per-tab
 * lists and destroys the scroll view. It then re-requests the current tab's list from the server
 * and copies matching entries from PresentDataProcess into m_dicData. Sorting and paging run on
 * that copy, and the recycle scroll view is built with only the current page's row count. Claiming
 * one present or a whole page goes through coPresentReceive, and SetReceiveData shows the result
 * and reloads the player's affected inventories.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PresentScreen : ScreenBase
{
	/// <summary>
	/// Reward categories the filter can select; End is only a count bound, so the loop that fills
	/// the filter adds every value before it.
	/// </summary>
	public enum SearchType : byte
	{
		Fragment = 0,
		Gold,
		Cash,
		Elixir,
		Coin,
		Box,
		Exp,
		Ether,
		Fruit,
		Scroll,
		ActionPoint,
		Equip,
		End,
	}
	
	/// <summary>
	/// Sort orders for the present list; the Down variants put the larger value first.
	/// </summary>
	public enum SortType : byte
	{
		Send_Date_Down = 0,
		Send_Date_Up,
		Rare_Grade_Down,
		Rare_Grade_Up,
		Recv_Limit_Date_Down,
		Recv_Limit_Date_Up,
	}
	
	[SerializeField] private UIToggle[] m_toggleMenu = null;
	[SerializeField] private UILabel[] m_labelMenu = null;
	
	[SerializeField] private UIButton m_btnSort = null;
	[SerializeField] private UILabel m_labelSort = null;
	[SerializeField] private Transform m_trnSortIcon = null;
	[SerializeField] private UIButton m_btnSearch = null;
	[SerializeField] private UILabel m_labelSearch = null;
	[SerializeField] private UIButton m_btnGetAll = null;
	[SerializeField] private UILabel m_labelGetAll = null;
	
	[SerializeField] private UILabel m_labelGetCountTitle = null;
	[SerializeField] private UILabel m_labelGetCount = null;
	
	[SerializeField] private UIButton m_btnPageLeft = null;
	[SerializeField] private UIButton m_btnPageRight = null;
	[SerializeField] private UISprite[] m_spriteBtnPage = null;
	[SerializeField] private UILabel m_labelPage = null;
	
	[SerializeField] private UIButton m_btnBack = null;
	
	[SerializeField] private UIRecycleScrollView m_scrollView = null;
	
	[SerializeField] private UIStateToggle[] m_toggleBadge = null;

	/// <summary>
	/// Filtered copy of the presents per tab, rebuilt by setRelease and setRefreshItem on every
	/// refresh; cbItemUpdate and EventGetAll index it with the current page.
	/// </summary>
	private Dictionary<PresentType, List<PlayerPresent>> m_dicData = new Dictionary<PresentType, List<PlayerPresent>>();
	/// <summary>
	/// Selected categories; an empty list is treated as every category and is refilled at the next
	/// refresh.
	/// </summary>
	private List<SearchType> m_listSearch = new List<SearchType>();

	private PresentType m_eCurMenu;
	private SortType m_eSortType;
	
	/// <summary>
	/// Pages are 1-based, and m_nMaxItem presents fit on one page.
	/// </summary>
	private int m_nCurPage = 1;
	private int m_nMaxPage = 1;
	private int m_nMaxItem = 10;

	private string m_strGetAllID;

	//===============================================

	#region BASE METHOD

	private void Awake()
	{
		for(int i=0; i<m_toggleMenu.Length; ++i)
			m_toggleMenu[i].SetEventOnClick(EventMenu);
		
		m_btnSort.SetEventOnClick(EventSort);
		m_btnSearch.SetEventOnClick(EventSearch);
		m_btnGetAll.SetEventOnClick(EventGetAll);
		
		m_btnPageLeft.SetEventOnClick(EventPageLeft);
		m_btnPageRight.SetEventOnClick(EventPageRight);
		m_btnBack.SetEventOnClick(EventBack);

		//Send_Date 고정
		m_btnSort.gameObject.SetActive(false);
		m_btnSearch.gameObject.SetActive(false);
		
		GlobalUtils.SetUISound(gameObject);

		m_btnBack.SoundCancel();
	}	

	public override IEnumerator OnLoading()
	{
		for(int i=0; i<m_toggleMenu.Length; ++i)
			m_toggleMenu[i].value = false;

		// Selects the first tab and matches m_eCurMenu to it, because EventMenu ignores a click on
		// the tab equal to m_eCurMenu.
		m_toggleMenu[0].value = true;
		m_eCurMenu = PresentType.NoLimit;

		//기본 소팅을 보낸 날짜 내림차순으로 변경
		m_eSortType = SortType.Send_Date_Down;

		// Loads lists 0 and 1 up front so both badges in coRefreshScreen have data, even though
		// only the current tab is requested again there.
		yield return APIRequest.Instance.coPresentGetPresentList(0);
		yield return APIRequest.Instance.coPresentGetPresentList(1);

		yield return coRefreshScreen();
	}

	public override void OnEnter()
	{
		Debug.Log("OnEnter By Present Screen.");

		m_labelMenu[0].text = SystemString.Get("word_no_time_limit");
		m_labelMenu[1].text = SystemString.Get("word_time_limit");
		m_labelMenu[2].text = SystemString.Get("word_reception_complete");

		m_labelSearch.text = SystemString.Get("word_search");
		m_labelGetAll.text = SystemString.Get("word_get_all");
	}

	public override void OnExit()
	{
		Debug.Log("OnExit By Present Screen.");

		setRelease();
		
		m_listSearch.Clear();
	}

	/// <summary>
	/// Puts back an empty list for each of the three tabs, so m_dicData[m_eCurMenu] can always be
	/// indexed afterwards, and destroys the previous scroll rows.
	/// </summary>
	void setRelease()
	{
		m_dicData.Clear();
		m_dicData.Add(PresentType.NoLimit, new List<PlayerPresent>());
		m_dicData.Add(PresentType.Limit, new List<PlayerPresent>());
		m_dicData.Add(PresentType.Receive, new List<PlayerPresent>());
		
		if(m_scrollView != null)
			m_scrollView.Destory();
	}

	#endregion

	//================================================== Refresh Method

	public void RefreshScreen()
	{
		// Runs the refresh under TransparentLoading; the menu, sort, search, page and claim
		// handlers all come back here.
		TransparentLoading.Process( true, coRefreshScreen() );
	}	

	IEnumerator coRefreshScreen()
	{
		setRelease();
		
		// An empty filter means all categories, e.g. right after setMenu clears it on a tab
		// change.
		if(m_listSearch.Count == 0)
		{
			for(int i=0; i<(int)SearchType.End; ++i)
				m_listSearch.Add((SearchType)i);
		}
		
		yield return APIRequest.Instance.coPresentGetPresentList((byte)m_eCurMenu);

		// Must follow setRelease and the server request, because it appends into the list that
		// setRelease just emptied.
		setRefreshItem();

		switch(m_eCurMenu)
		{
		case PresentType.NoLimit:
			m_labelGetCountTitle.text = SystemString.Get("word_present_count");

			m_btnGetAll.gameObject.SetActive(true);
		break;
		
		case PresentType.Limit:
			m_labelGetCountTitle.text = SystemString.Get("word_present_count");

			m_btnGetAll.gameObject.SetActive(true);
		break;
		
		case PresentType.Receive:
			m_labelGetCountTitle.text = SystemString.Get("word_get_count");
			
			m_btnGetAll.gameObject.SetActive(false);
		break;
		}

		for(int i=0; i<(int)m_toggleBadge.Length; ++i)
			m_toggleBadge[i].SetToggleState(UIStateToggle.State.OFF);

		// The badges check PresentDataProcess's unfiltered data, so a tab can show a badge even
		// when the current filter hides all of its presents.
		List<PlayerPresent> listData = MonoSingleton<PresentDataProcess>.Instance.getData(PresentType.NoLimit);
		if(listData != null && listData.Count>0)
			m_toggleBadge[0].SetToggleState(UIStateToggle.State.ON);

		listData = null;

		listData = MonoSingleton<PresentDataProcess>.Instance.getData(PresentType.Limit);
		if(listData != null && listData.Count>0)
			m_toggleBadge[1].SetToggleState(UIStateToggle.State.ON);
		
		// Shows the filtered count, which the page math below also uses.
		m_labelGetCount.text = m_dicData[m_eCurMenu].Count.ToString();

		// Defaults for the empty case: the early exit below leaves the label at "0 / 0" and both
		// arrows gray.
		m_labelPage.text = string.Format("0 [bfbfbf]/ 0[-]");

		m_spriteBtnPage[0].Grayscale = true;
		m_spriteBtnPage[1].Grayscale = true;
		
		if(m_dicData.Count == 0 || m_dicData[m_eCurMenu].Count == 0)
			yield break;
		
		setSort(m_eSortType);
		
		// Page count rounds up: 23 presents gives 23/10 = 2 and remainder 3, so 3 pages; 20
		// presents gives 2 pages with no remainder.
		m_nMaxPage = m_dicData[m_eCurMenu].Count / m_nMaxItem;
		int nMaxCount = m_dicData[m_eCurMenu].Count % m_nMaxItem;

		if(nMaxCount > 0)
			++m_nMaxPage;
		else
			nMaxCount = m_dicData[m_eCurMenu].Count;
		
		// Keeps the current page in range after the list shrinks, e.g. after claiming the last
		// present on the final page.
		if(m_nCurPage > m_nMaxPage)
			m_nCurPage = m_nMaxPage;

		// Row count for the current page: with 23 presents, pages 1 and 2 get 10 rows and page 3
		// gets 23 % 10 = 3; with 20, page 2 gets 10 because the remainder is 0. At 10 or fewer
		// presents, the single page shows them all.
		if(m_dicData[m_eCurMenu].Count > m_nMaxItem)
		{
			if(m_nCurPage == 1)
			{
				nMaxCount = m_nMaxItem;
			}
			else
			{
				if(m_nCurPage < m_nMaxPage || m_dicData[m_eCurMenu].Count % m_nMaxItem == 0)
					nMaxCount = m_nMaxItem;
				else
					nMaxCount = m_dicData[m_eCurMenu].Count % m_nMaxItem;
			}
		}
		
		if(m_nCurPage <= 1)
			m_spriteBtnPage[0].Grayscale = true;
		else
			m_spriteBtnPage[0].Grayscale = false;
		
		if(m_nCurPage >= m_nMaxPage)
			m_spriteBtnPage[1].Grayscale = true;
		else
			m_spriteBtnPage[1].Grayscale = false;
		
		m_labelPage.text = string.Format("{0} [bfbfbf]/ {1}[-]", m_nCurPage, m_nMaxPage );

		// Creates nMaxCount rows; cbItemUpdate converts each row index into an index in the whole
		// list.
		m_scrollView.Init("UI/Prefab/Scr_PresentItem", nMaxCount, cbItemUpdate, true);
		m_scrollView.InitPosition(false);
	}

	/// <summary>
	/// Stores the order, sets the sort label, and turns the icon 180 degrees for the Up variants.
	/// Each date case reorders the current tab's list in place.
	/// </summary>
	void setSort(SortType _eType)
	{
		m_eSortType = _eType;

		switch(m_eSortType)
		{
		case SortType.Send_Date_Down:
			m_labelSort.text = SystemString.Get("word_send_date");
			m_trnSortIcon.localEulerAngles = Vector3.zero;	

			m_dicData[m_eCurMenu].Sort((x, y) => 
			{
				// Comparing y to x puts the newest send date first.
				return y.created.date.CompareTo(x.created.date);
			});

		break;
		
		case SortType.Send_Date_Up:
			m_labelSort.text = SystemString.Get("word_send_date");
			m_trnSortIcon.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
			
			m_dicData[m_eCurMenu].Sort((x, y) => 
			{
				return x.created.date.CompareTo(y.created.date);
			});
		break;
		
		case SortType.Rare_Grade_Down:
			m_labelSort.text = SystemString.Get("word_rare_grade");
			m_trnSortIcon.localEulerAngles = Vector3.zero;
		break;
		
		case SortType.Rare_Grade_Up:
			m_labelSort.text = SystemString.Get("word_rare_grade");
			m_trnSortIcon.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
		break;
		
		case SortType.Recv_Limit_Date_Down:
			m_labelSort.text = SystemString.Get("word_limit_date");
			m_trnSortIcon.localEulerAngles = Vector3.zero;
			
			m_dicData[m_eCurMenu].Sort((x, y) => 
			{
				return y.limit_time.CompareTo(x.limit_time);
			});
		break;
		
		case SortType.Recv_Limit_Date_Up:
			m_trnSortIcon.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
			m_labelSort.text = SystemString.Get("word_limit_date");
			
			m_dicData[m_eCurMenu].Sort((x, y) => 
			{
				return x.limit_time.CompareTo(y.limit_time);
			});
		break;
		}
	}

	/// <summary>
	/// Keeps a present from the current tab if its item's effect_type contains the text for one of
	/// the selected categories. A present with a nonzero item_id is checked against the item table;
	/// otherwise, one with a nonzero equipment_id passes only when Equip is selected.
	/// </summary>
	public void setRefreshItem()
	{
		List<PlayerPresent> listNewData = new List<PlayerPresent>();

		List<PlayerPresent> listData = MonoSingleton<PresentDataProcess>.Instance.getData(m_eCurMenu);

		master_itemRow rowItem = null;
		for(int i=0; i<listData.Count; ++i)
		{
			if(listData[i].item_id != 0)
			{
				rowItem = Singleton<TableManager>.Instance.itemList.GetRow(listData[i].item_id);

				for(int j=0; j<m_listSearch.Count; ++j)
				{
					switch(m_listSearch[j])
					{
					case SearchType.Fragment:
						if(rowItem.effect_type.Contains("fragment"))
							listNewData.Add(listData[i]);
						break;
						
					case SearchType.Gold:
						if(rowItem.effect_type.Contains("game_coin"))
							listNewData.Add(listData[i]);
						break;

					case SearchType.Cash:
						if(rowItem.effect_type.Contains("platform_coin") || rowItem.effect_type.Contains("paid_pf_coin"))
							listNewData.Add(listData[i]);
						break;					
						
					case SearchType.Elixir:
						if(rowItem.effect_type.Contains("elixir"))
							listNewData.Add(listData[i]);
						break;
						
					case SearchType.Coin:
						// Coin excludes the gold and cash substrings, which also contain "coin",
						// so those currencies fall only under Gold and Cash.
						if(rowItem.effect_type.Contains("coin") && !rowItem.effect_type.Contains("platform_coin") && !rowItem.effect_type.Contains("paid_pf_coin") && !rowItem.effect_type.Contains("game_coin"))
							listNewData.Add(listData[i]);
						break;
						
					case SearchType.Box:
						if(rowItem.effect_type.Contains("box"))
							listNewData.Add(listData[i]);
						break;
						
					case SearchType.Exp:
						if(rowItem.effect_type.Contains("exp"))
							listNewData.Add(listData[i]);
						break;

					case SearchType.Ether:
						if(rowItem.effect_type.Contains("common_material"))
							listNewData.Add(listData[i]);
						break;

					case SearchType.Fruit:
						if(rowItem.effect_type.Contains("discrete_material"))
							listNewData.Add(listData[i]);
						break;

					case SearchType.Scroll:
						if(rowItem.effect_type.Contains("up_material"))
							listNewData.Add(listData[i]);
						break;

					case SearchType.ActionPoint:
						if(rowItem.effect_type.Contains("action_point"))
							listNewData.Add(listData[i]);
						break;
					}
				}
			}
			else if(listData[i].equipment_id != 0)
			{
				for(int j=0; j<m_listSearch.Count; ++j)
				{
					if(m_listSearch[j] == SearchType.Equip)
						listNewData.Add(listData[i]);
				}
			}
		}

		if(listNewData.Count > 0)
			m_dicData[m_eCurMenu].AddRange(listNewData);
	}

	/// <summary>
	/// Switching tabs clears the filter, so the new tab opens with every category shown.
	/// </summary>
	void setMenu(int _nIndex)
	{
		m_eCurMenu = (PresentType)_nIndex;

		m_listSearch.Clear();

		RefreshScreen();
	}

	void cbItemUpdate(GameObject _go, int _nIndex)
	{
		// Maps a page row to the full list: page 2, row 4 gives 2*10-10+4 = 14. Rows beyond the
		// end on a short last page are left unset.
		int nIndex = m_nCurPage*m_nMaxItem-m_nMaxItem + _nIndex;

		if(nIndex >= m_dicData[m_eCurMenu].Count)
			return;

		UIScr_PresentItem presentItem = _go.GetComponent<UIScr_PresentItem>();

		if(presentItem!=null)
			presentItem.Set(m_dicData[m_eCurMenu][nIndex], m_eCurMenu, cbItemGet);
	}

	void cbItemGet(PlayerPresent _cData)
	{
		if(_cData==null)
			return;
		
		// Claims a single present by sending its id as text.
		TransparentLoading.Process( true, APIRequest.Instance.coPresentReceive( _cData.id.ToString() ) );
	}
		
	void EventMenu(GameObject _go)
	{
		for(int i=0; i<m_toggleMenu.Length; ++i)
		{
			if(m_toggleMenu[i].gameObject == _go)
			{
				// A click on the tab already shown does nothing, so no extra server request is
				// made.
				if(m_eCurMenu == ((PresentType)i))
					return;
				
				setMenu(i);

				break;
			}
		}
	}

	void EventSort(GameObject _go)
	{
		UIPopup_PresentSort popupSort = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PresentSort>(PopupType.PresentSort, true);
		
		if(popupSort != null)
			popupSort.Set(SortMenu.PresentScreen, (byte)m_eSortType, cbSortSelect);
	}

	/// <summary>
	/// The popup passes the chosen SortType as its byte value.
	/// </summary>
	void cbSortSelect(int _nSortType)
	{
		m_eSortType = (SortType)_nSortType;

		RefreshScreen();
	}

	void EventSearch(GameObject _go)
	{
		UIPopup_PresentSearch popupSearch = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PresentSearch>(PopupType.PresentSearch, true);

		if(popupSearch != null)
			popupSearch.Set(m_listSearch, cbSearchSelect);
	}

	void cbSearchSelect(List<SearchType> _listData)
	{
		m_listSearch.Clear();
		m_listSearch.AddRange(_listData);
		
		RefreshScreen();
	}
		
	/// <summary>
	/// Claims only the presents on the current page. With 23 presents on page 3, start = 20 and end
	/// = 3 (the remainder, as this is the last page) + 20 = 23. On pages 1 and 2, end is start +
	/// 10.
	/// </summary>
	void EventGetAll(GameObject _go)
	{
		int nStartIndex = 0;
		int nEndIndex = m_dicData[m_eCurMenu].Count;

		if(m_dicData[m_eCurMenu].Count > m_nMaxItem)
		{
			if(m_nCurPage == 1)
			{
				nEndIndex = m_nMaxItem;
			}
			else
			{
				nStartIndex = m_nMaxItem*m_nCurPage-m_nMaxItem;

				nEndIndex = m_dicData[m_eCurMenu].Count % m_nMaxItem;

				if(m_nCurPage < m_nMaxPage || nEndIndex == 0)
					nEndIndex = m_nMaxItem;

				nEndIndex = nEndIndex + nStartIndex;
			}
		}

		System.Text.StringBuilder sbID = new System.Text.StringBuilder();

		// Joins the ids in range with commas and no trailing comma, e.g. three ids give "a,b,c".
		for(int i=0; i<m_dicData[m_eCurMenu].Count; ++i)
		{
			if(i>=nStartIndex && i<nEndIndex)
			{
				sbID.Append(m_dicData[m_eCurMenu][i].id);

				if(i<nEndIndex-1)
					sbID.Append(",");
			}
		}

		m_strGetAllID = sbID.ToString();

		TransparentLoading.Process( true, APIRequest.Instance.coPresentReceive( sbID.ToString() ) );
	}

	void EventPageLeft(GameObject _go)
	{
		// Page bounds are checked here as well, since grayed arrows still receive clicks.
		if(m_nCurPage == 1)
			return;
		
		--m_nCurPage;

		RefreshScreen();
	}
	
	void EventPageRight(GameObject _go)
	{
		if(m_nCurPage >= m_nMaxPage)
			return;

		++m_nCurPage;

		RefreshScreen();
	}
	
	void EventBack(GameObject _go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen();
	}

	/// <summary>
	/// Turns the claim result into popup data, with ItemType 0 for items and 1 for equipment. It
	/// also records each distinct item category and whether any equipment arrived. One reward opens
	/// the single-purchase popup, more than one opens the get-all popup, and none opens no popup.
	/// </summary>
	public void SetReceiveData(List<PresentReceiveItem> list)
	{
		List<GetItemData> dataList = new List<GetItemData>();
		List<string> itemList = new List<string>();
		bool hasEquip = false;

		for( int i = 0; i < list.Count; i++ )
		{
			if( list[i].item != null && list[i].item.item_id > 0 )
			{
				GetItemData data = new GetItemData();
				data.ItemType = 0;
				data.Data = list[i].item;
				
				if( !itemList.Contains( data.Data.item_category ) )
				{
					itemList.Add( data.Data.item_category );
				}
				
				dataList.Add(data);
			}

			if( list[i].equipment != null && list[i].equipment.item_id > 0 )
			{
				GetItemData data = new GetItemData();
				data.ItemType = 1;
				data.Data = list[i].equipment;
				
				dataList.Add(data);
				hasEquip = true;
			}
		}

		if(dataList.Count == 1)
		{
			UIPopup_ShopBuyComplete popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ShopBuyComplete>(PopupType.ShopBuyComplete, true);
			
			if(popup != null)
			{
				if(dataList[0].ItemType==0)
					popup.Set(dataList[0].Data.item_id, dataList[0].Data.item_count, 1);
				else
					popup.SetEquipment(dataList[0].Data.item_id, dataList[0].Data.item_count, 1);
			}
		}
		else if(dataList.Count > 1)
		{
			UIPopup_ItemGetAll popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemGetAll>(PopupType.ItemGetAll, true);

			if(popup != null)
				popup.Set(GetItemType.Present, dataList);
		}
		
		dataList.Clear();
		
		// Refreshes the player's holdings for every category just received, then equipment if any
		// arrived.
		TransparentLoading.Process(true, coRequestDataList(itemList, hasEquip));
	}
	
	IEnumerator coRequestDataList(List<string> itemList, bool equipment)
	{
		for(int i = 0; i < itemList.Count; i++)
		{
			// Requests are awaited one after another, one per category.
			yield return APIRequest.Instance.coPlayerGetItemList(itemList[i], string.Empty);
		}
		if(equipment)
		{
			yield return APIRequest.Instance.coPlayerGetEquipmentList();
		}
	}
}
