/*
 * Lists the player's owned items in a recycled scroll view, filtered by a tab and a set of search
 * types and sorted by one of three orders, with a detail panel for the selected item. OnLoading
 * fetches four item categories, builds the tab-to-search-type map, selects every search type and
 * shows the all tab. Each tab, search or sort change goes through RefreshItemList, which rebuilds
 * m_listCurItem from ItemDataProcess, sorts it, rebuilds the scroll view and refreshes the detail
 * panel. The selection is matched by ItemIndex across refreshes, and for box and action point
 * items a slider and plus/minus buttons pick how many to use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 아이템 목록 (보유아이템)
/// </summary>
public class ItemListScreen : ScreenBase 
{
	/// <summary>
	/// The integer values are the indices into m_toggleMenu and m_labelMenu; RefreshItemList and
	/// EventMenu convert between them by casting.
	/// </summary>
	public enum MainMenu : int
	{
		all			= 0,
		useitem		= 1,
		material	= 2,
		eventitem	= 3,
		fragment	= 4,
	}
	
	[SerializeField] GameObject m_goSelectedInfoRoot = null;

	[SerializeField] UIToggle[] m_toggleMenu = null;
	[SerializeField] UILabel[] m_labelMenu = null;

	[SerializeField] UILabel m_labelHaveCnt = null;
	[SerializeField]UILabel m_labelHaveCount = null;

	[SerializeField] UIButton m_btnSort = null;
	[SerializeField] UILabel m_labelSort = null;
	[SerializeField] UIButton m_btnSearch = null;
	[SerializeField] UILabel m_labelSearch = null;

	[SerializeField] UIButton m_btnBack = null;

	// 아이템 정보
	[SerializeField] UILabel m_labelInfoName = null;
	[SerializeField] GameObject m_goInfoIconRoot = null;
	[SerializeField] UILabel m_labelInfoHaveCnt = null;
	[SerializeField]UILabel m_labelInfoHaveCount = null;
	[SerializeField] UIButton m_btnInfoLimitDate = null;
	[SerializeField] UILabel m_labelInfoLimitDate = null;

	[SerializeField] UILabel m_labelInfoTitle = null;
	[SerializeField] UILabel m_labelInfoDesc = null;
	[SerializeField] GameObject m_goInfoUseRoot = null;
	[SerializeField] UILabel m_labelInfoCurUseCount = null;
	[SerializeField] UILabel m_labelInfoCurHaveCount = null;
	[SerializeField] UILabel m_labelInfoCnt = null;
	[SerializeField] UILabel m_labelInfoUse = null;
	[SerializeField] UIButton m_btnInfoUseItem = null;
	[SerializeField] UILabel m_labelInfoUseItem = null;
	[SerializeField] UIButton m_btnInfoMinus = null;
	[SerializeField] UIButton m_btnInfoPlus = null;
	[SerializeField] UIPaddingSlider m_sliderInfoUse = null;


	GameObject m_goInfoIcon = null;

	[SerializeField] UIRecycleScrollView m_ScrollView;

	/// <summary>
	/// Chosen through the sort popup and applied in setSort; the initial Recv_Date_Down is replaced
	/// with Basic in OnLoading.
	/// </summary>
	public enum SortType : byte
	{
		Basic		= 0,
		Recv_Date_Down,
		Recv_Date_Up,
	}

	/// <summary>
	/// End is not a search type but the count used by loops that enumerate every value, seven here.
	/// </summary>
	public enum SearchType : byte
	{
		Fragment				= 0,
		Box,
		Exp,
		Ether,
		Fruit,
		Scroll,
		ActionPoint,
		End
	}

	SortType m_eSortType = SortType.Recv_Date_Down;
	/// <summary>
	/// Search types currently applied; setList adds an item once for each entry here whose case
	/// matches it.
	/// </summary>
	List<SearchType> m_listSearch = new List<SearchType>();
	MainMenu m_eMenu;

	/// <summary>
	/// Filtered and sorted items shown in the scroll view, indexed by row in cbListUpdate and
	/// created on first use in setList.
	/// </summary>
	List<ItemBase> m_listCurItem;

	/// <summary>
	/// Icon currently highlighted; it becomes null when its recycled icon is rebound to another
	/// item in cbListUpdate.
	/// </summary>
	ItemIcon m_scrSelectIcon = null;
	ItemBase m_cSelectItem = null;

	/// <summary>
	/// Search types offered by the search popup for each tab, filled by setMenuFilter.
	/// </summary>
	Dictionary<MainMenu, List<SearchType>> m_dicFilterType = new Dictionary<MainMenu, List<SearchType>>();

	/// <summary>
	/// Number of the selected item to use, kept between 1 and the item's Count by the buttons and
	/// the slider.
	/// </summary>
	int m_nSelectItemCount = 1;

	/// <summary>
	/// Set by the plus and minus buttons just before setSlilder moves the slider, so the next
	/// onSliderDrag call returns once instead of recomputing the count from the slider position.
	/// </summary>
	bool m_bIsBtnClick = false;

	#region Event Listeners
	void Awake ()
	{
		m_btnBack.SetEventOnClick(EventBack);
		m_btnInfoUseItem.SetEventOnClick(EventUseItem);
		m_btnSort.SetEventOnClick(EventSort);
		m_btnSearch.SetEventOnClick(EventSearch);
		m_btnInfoLimitDate.SetEventOnClick(EventLimitData);
		m_btnInfoMinus.SetEventOnClick(EventMinus);
		m_btnInfoPlus.SetEventOnClick(EventPlus);
		
		EventDelegate.Add(m_sliderInfoUse.onChange, onSliderDrag);
		m_sliderInfoUse.onDragFinished = onSliderDragFinished;

		for(int i=0; i<m_toggleMenu.Length; ++i)
		{
			m_toggleMenu[i].SetEventOnClick(EventMenu);
		}

		gameObject.SetUISound();
		m_btnBack.SoundCancel();
	}
	#endregion
	#region Interface Implementations
	public override void OnEnter ()
	{
	}
	
	public override void OnExit ()
	{
		// Tears down the per-visit state: scroll view, list contents, selection, search filter and
		// the pooled info icon, so the next OnLoading starts from scratch.
		if(m_ScrollView != null)
			m_ScrollView.Destory();

		m_listCurItem.Clear();

		m_scrSelectIcon = null;
		m_cSelectItem = null;
		m_listSearch.Clear();

		if(m_goInfoIcon != null)
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon",m_goInfoIcon);
		m_goInfoIcon = null;

	}

	public override IEnumerator OnLoading ()
	{
		yield return new WaitForEndOfFrame();

		m_labelMenu[0].text = SystemString.Get("word_all");
		m_labelMenu[1].text = SystemString.Get("word_vip_shop_expendables");
		m_labelMenu[2].text = SystemString.Get("word_exp_material");
		m_labelMenu[3].text = SystemString.Get("word_vip_shop_event");
		m_labelMenu[4].text = SystemString.Get("word_soul_fragment");
		m_labelHaveCnt.text = string.Format("{0} :", SystemString.Get("word_possession_count"));

		m_labelSort.text = SystemString.Get("word_get_sequence");
		m_labelSearch.text = SystemString.Get("word_search");


		m_labelInfoHaveCnt.text = string.Format("{0} :", SystemString.Get("word_possession_count"));
		m_labelInfoTitle.text = SystemString.Get("word_product_info");
		m_labelInfoLimitDate.text = SystemString.Get("word_deadline_history");
		m_labelInfoCnt.text = SB.FormatStr(SystemString.Get("word_count"), string.Empty );
		m_labelInfoUse.text = SystemString.Get("word_using");
		m_labelInfoUseItem.text = SystemString.Get("word_using");

		// Waits for all four item requests before the list is built from ItemDataProcess.
		yield return coGetItemData();
		
		m_eMenu = MainMenu.all;
		m_eSortType = SortType.Basic;

		SetSortLabel(m_eSortType);

		setMenuFilter();
		setSearchInit();

		// Clearing every toggle and then setting only the all tab keeps the toggle group in step
		// with m_eMenu.
		for(int i=0; i<m_toggleMenu.Length; ++i)
			m_toggleMenu[i].value = false;

		m_toggleMenu[(int)m_eMenu].value = true;


		RefreshItemList((int)m_eMenu);

	}

	/// <summary>
	/// The eventitem tab gets an empty list. "all" gets every value below End.
	/// </summary>
	void setMenuFilter()
	{
		// Cleared first because Dictionary.Add throws on a key that already exists, and this runs
		// on each OnLoading.
		m_dicFilterType.Clear();
		m_dicFilterType.Add(MainMenu.all, new List<SearchType>());
		for(byte i=0;i<(byte)SearchType.End;++i)
		{
			m_dicFilterType[MainMenu.all].Add((SearchType)i);
		}

		m_dicFilterType.Add(MainMenu.useitem, new List<SearchType>());
		m_dicFilterType[MainMenu.useitem].Add(SearchType.Box);
		m_dicFilterType[MainMenu.useitem].Add(SearchType.ActionPoint);

		m_dicFilterType.Add(MainMenu.material, new List<SearchType>());
		m_dicFilterType[MainMenu.material].Add(SearchType.Exp);
		m_dicFilterType[MainMenu.material].Add(SearchType.Ether);
		m_dicFilterType[MainMenu.material].Add(SearchType.Fruit);
		m_dicFilterType[MainMenu.material].Add(SearchType.Scroll);

		m_dicFilterType.Add(MainMenu.eventitem, new List<SearchType>());

		m_dicFilterType.Add(MainMenu.fragment, new List<SearchType>());
		m_dicFilterType[MainMenu.fragment].Add(SearchType.Fragment);

	}

	/// <summary>
	/// Fetches item data again and rebuilds the current tab, keeping m_eMenu, the sort and the
	/// search filter.
	/// </summary>
	public IEnumerator coRefreshScreen()
	{
		yield return coGetItemData();
		RefreshItemList((int)m_eMenu);
	}

	IEnumerator coGetItemData()
	{
		yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.use_item));
		yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.box_item));
		yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.unit_enhancement));
		yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(GD.ItemCategory.toStr(Item_Category.soul_fragment));
	}

	/// <summary>
	/// Stores the tab, destroys the old scroll view, filters and sorts into m_listCurItem, sizes
	/// the new scroll view to its count and refreshes the detail panel, which may drop a selection
	/// that is no longer listed.
	/// </summary>
	void RefreshItemList(int index)
	{
		m_eMenu = (MainMenu)index;

		if(m_ScrollView != null)
			m_ScrollView.Destory();

		setList(MonoSingleton<ItemDataProcess>.Instance.GetSortedItemList());
		setSort();

		m_ScrollView.Init("UI/Prefab/Ico_ItemIcon", m_listCurItem.Count, cbListUpdate, true);
		m_ScrollView.InitPosition(false);

		m_labelHaveCount.text = m_listCurItem.Count.ToString();
		
		RefreshInfoItem();
	}

	/// <summary>
	/// Items with a Count of 0 or less are skipped, and each remaining item is tested against every
	/// selected search type. A search type applies only on the all tab or its own tab; with Exp
	/// selected on the useitem tab, the Exp case reaches continue, which moves to the next search
	/// type, not the next item. Each effect type appears in only one case.
	/// </summary>
	void setList(List<ItemBase> _listData)
	{
		List<ItemBase> listItem = new List<ItemBase>();

		for(int i=0; i<_listData.Count; ++i)
		{
			if(_listData[i].Count <= 0 )
				continue;


			for(int j=0; j<m_listSearch.Count; ++j)
			{
				switch(m_listSearch[j])
				{
					case SearchType.Fragment:
						if((m_eMenu != MainMenu.all) && (m_eMenu != MainMenu.fragment) )
							continue;

						if(_listData[i].EffectType == Item_EffectType.all_around_fragment
							|| _listData[i].EffectType == Item_EffectType.same_class_fragment
							|| _listData[i].EffectType == Item_EffectType.same_grade_fragment
							|| _listData[i].EffectType == Item_EffectType.unit_fragment)
						{
							listItem.Add(_listData[i]);
						}
						break;
					case SearchType.Box:
						if((m_eMenu != MainMenu.all) && (m_eMenu != MainMenu.useitem) )
							continue;

						if(_listData[i].EffectType == Item_EffectType.random_box
							|| _listData[i].EffectType == Item_EffectType.select_box
							|| _listData[i].EffectType == Item_EffectType.suitable_box)
						{
							listItem.Add(_listData[i]);
						}
						break;
					case SearchType.Exp:
						if((m_eMenu != MainMenu.all) && (m_eMenu != MainMenu.material) )
							continue;

						if(_listData[i].EffectType == Item_EffectType.unit_exp_increase)
						{
							listItem.Add(_listData[i]);
						}
						break;
					case SearchType.Ether:
						if((m_eMenu != MainMenu.all) && (m_eMenu != MainMenu.material) )
							continue;

						if(_listData[i].EffectType == Item_EffectType.ability_common_material)
						{
							listItem.Add(_listData[i]);
						}
						break;
					case SearchType.Fruit:
						if((m_eMenu != MainMenu.all) && (m_eMenu != MainMenu.material) )
							continue;

						if(_listData[i].EffectType == Item_EffectType.ability_discrete_material)
						{
							listItem.Add(_listData[i]);
						}
						break;
					case SearchType.Scroll:
						if((m_eMenu != MainMenu.all) && (m_eMenu != MainMenu.material) )
							continue;

						if(_listData[i].EffectType == Item_EffectType.ra_level_up_material || _listData[i].EffectType == Item_EffectType.skill_level_up_material)
						{
							listItem.Add(_listData[i]);
						}
						break;
					case SearchType.ActionPoint:
						if((m_eMenu != MainMenu.all) && (m_eMenu != MainMenu.useitem) )
							continue;

						if(_listData[i].EffectType == Item_EffectType.action_point)
						{
							listItem.Add(_listData[i]);
						}
						break;
				}
			}
		}

		if(m_listCurItem == null)
			m_listCurItem = new List<ItemBase>();

		m_listCurItem.Clear();

		if(listItem.Count > 0)
			m_listCurItem.AddRange(listItem);
	}

	/// <summary>
	/// Called by the scroll view when it binds an icon to a row; icons are reused, so the selection
	/// highlight is recomputed on every bind.
	/// </summary>
	void cbListUpdate(GameObject go, int index)
	{
		ItemIcon itemIcon = go.GetComponent<ItemIcon>();

		if(itemIcon != null)
		{
			itemIcon.SetDisplay(m_listCurItem[index], cbSelectedItem);
			itemIcon.SetSize(0.85f);
			itemIcon.SetColliderEnable(true);
			// Recycled icons are highlighted only when they show the selected item.
			bool bSelected = m_cSelectItem != null && m_listCurItem[index].ItemIndex == m_cSelectItem.ItemIndex;
			itemIcon.setStatusEnable(ItemIcon.StatusType.Selected, bSelected);
			if(bSelected)
				m_scrSelectIcon = itemIcon;
			else if(itemIcon == m_scrSelectIcon)
				m_scrSelectIcon = null;

			// With no selection, binding row 0 selects its item; after a tab switch clears the
			// selection, the first item shown fills the info panel.
			if(m_cSelectItem == null)
			{
				if(index == 0)
					cbSelectedItem(itemIcon);
			}
		}
		
	}
	#endregion

	#region Button Event
	/// <summary>
	/// Switching to another tab resets the use count and selection and selects every search type
	/// again before rebuilding; clicking the current tab does nothing.
	/// </summary>
	void EventMenu(GameObject go)
	{
		for(int i=0; i<m_toggleMenu.Length; ++i)
		{
			if(m_toggleMenu[i].gameObject == go)
			{
				if(i == (int)m_eMenu)
					return;
				
				m_nSelectItemCount = 1;
				m_scrSelectIcon = null;
				m_cSelectItem = null;

				setSearchInit();
				RefreshItemList(i);
				break;
			}
		}
		Debug.Log(m_eMenu);
	}

	/// <summary>
	/// Only box and use items can be used here; others get a message. A select_box opens the
	/// exchange popup with the chosen count, action point items go through coPlayerUseItem_AP and
	/// all other items through coPlayerUseItem, each run via TransparentLoading.
	/// </summary>
	void EventUseItem(GameObject go)
	{
		if(m_cSelectItem.Category != Item_Category.box_item && m_cSelectItem.Category != Item_Category.use_item )
		{
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox("You can use [box_item] only now.");
			return;
		}
		
		if(m_nSelectItemCount <= 0)
			return;

		if(m_cSelectItem.EffectType == Item_EffectType.select_box)
		{
			UIPopup_ItemExchange popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemExchange>(PopupType.ItemExchange);

			if(popup != null)
			{
				popup.Set(m_cSelectItem, m_nSelectItemCount);
			}
		}
		else
		{
			// Compares the effect type string stored on the player item with the enum name.
			if(m_cSelectItem.PlayerItem.item_effect_type == Item_EffectType.action_point.ToString())
			{
				TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPlayerUseItem_AP(m_cSelectItem.ItemIndex, m_nSelectItemCount));
			}
			else
			{
				TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPlayerUseItem(m_cSelectItem.ItemIndex, m_nSelectItemCount));
			}
		}
	}

	// 정렬
	void EventSort(GameObject _go)
	{
		// Passes the current sort as a byte; the popup reports the choice back through
		// cbSortSelect.
		UIPopup_PresentSort popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PresentSort>(PopupType.PresentSort);

		if(popup != null)
		{
			popup.Set(SortMenu.ItemScreen, (byte)m_eSortType, cbSortSelect);
		}
	}

	void cbSortSelect( int _nType )
	{
		// Cast through byte to match SortType's underlying type; the list is rebuilt before the
		// label is updated.
		m_eSortType = (SortType)(byte)_nType;
		RefreshItemList((int)m_eMenu);
		SetSortLabel(m_eSortType);
	}

	void SetSortLabel(SortType type)
	{
		switch(m_eSortType)
		{
			case SortType.Basic:
				m_labelSort.text = SystemString.Get("word_basic");
				break;
			case SortType.Recv_Date_Down:
				m_labelSort.text = SB.Str(SystemString.Get("word_recv_date"), SystemString.Get("word_descending"));
				break;
			case SortType.Recv_Date_Up:
				m_labelSort.text = SB.Str(SystemString.Get("word_recv_date"), SystemString.Get("word_ascending"));
				break;
		}
	}

	// 검색
	void EventSearch(GameObject _go)
	{
		// Offers the current tab's search types from m_dicFilterType with the current selection;
		// on the eventitem tab that list is empty.
		UIPopup_ItemSearch popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemSearch>(PopupType.ItemSearch);

		if(popup != null)
		{
			popup.Set(m_listSearch, m_dicFilterType[m_eMenu], cbSearchSelect);
		}
	}


	void cbSearchSelect(List<SearchType> _listData)
	{
		m_listSearch.Clear();
		m_listSearch.AddRange(_listData);
		RefreshItemList((int)m_eMenu);
	}


	/// <summary>
	/// Resets the filter so every search type is selected; the list is cleared first, so the count
	/// check always passes.
	/// </summary>
	void setSearchInit()
	{
		m_listSearch.Clear();

		if(m_listSearch.Count == 0)
		{
			for(byte i = 0; i  < (byte)SearchType.End; ++i)
				m_listSearch.Add((SearchType)i);
		}
	}

	// 매번 정렬을 한다.
	void setSort()
	{
		int nResult = 0;

		m_listCurItem.Sort(
			delegate (ItemBase x , ItemBase y)
			{
				switch(m_eSortType)
				{
				case SortType.Basic:
					nResult = x.PlayerItem.item_id.CompareTo(y.PlayerItem.item_id);
					if(nResult != 0)
						return nResult;
					nResult = y.PlayerItem.created.CompareTo(x.PlayerItem.created);
					break;
				case SortType.Recv_Date_Down:
					nResult = y.PlayerItem.created.CompareTo(x.PlayerItem.created);
					if(nResult != 0)
						return nResult;
					nResult = x.PlayerItem.item_id.CompareTo(y.PlayerItem.item_id);

					break;
				case SortType.Recv_Date_Up:
					nResult = x.PlayerItem.created.CompareTo(y.PlayerItem.created);
					if(nResult != 0)
						return nResult;
					nResult = x.PlayerItem.item_id.CompareTo(y.PlayerItem.item_id);

					break;
				}

				return nResult;

			}
		);
		

	}

	/// <summary>
	/// Moves the highlight from the previous icon to the tapped one, records its item and refreshes
	/// the detail panel.
	/// </summary>
	void cbSelectedItem(ItemIcon item)
	{

		if(m_scrSelectIcon != null)
		{
			m_scrSelectIcon.setStatusEnable(ItemIcon.StatusType.Selected, false);
		}

		m_scrSelectIcon = item;
		m_cSelectItem = item.Item;

		m_scrSelectIcon.setStatusEnable(ItemIcon.StatusType.Selected, true);

		RefreshInfoItem();
	}

	/// <summary>
	/// The selected item may be a stale ItemBase after a refresh, so it is matched again by
	/// ItemIndex in the current list. If the item is no longer listed, the selection and the info
	/// panel are cleared.
	/// </summary>
	void RefreshInfoItem()
	{
		if(m_cSelectItem == null)
		{ 
			m_goSelectedInfoRoot.SetActive(false);
			return;
		}
			
		ItemBase item;
		if(m_cSelectItem != null)
		{
			item = m_listCurItem.Find (delegate(ItemBase x) {
				return x.ItemIndex == m_cSelectItem.ItemIndex;
			});

			// A match with a different Count replaces the stored object, so the panel shows the
			// refreshed count; with the same Count the old object is kept.
			if(item != null && item.Count != m_cSelectItem.Count)
			{
				m_cSelectItem = item;
				m_goSelectedInfoRoot.SetActive(true);
			}
			else if( item == null )
			{
				m_cSelectItem = null;
				m_goSelectedInfoRoot.SetActive(false);
				return;
			}
			else
				m_goSelectedInfoRoot.SetActive(true);
		}
		else
		{
			m_cSelectItem = null;
			m_goSelectedInfoRoot.SetActive(false);
			return;
		}




		if(m_cSelectItem != null)
		{


			item = m_listCurItem.Find (delegate(ItemBase x) {
				return x.ItemIndex == m_cSelectItem.ItemIndex;
			});

			if(item.Count != m_cSelectItem.Count)
			{
				m_cSelectItem = item;
			}
		}



		// The info icon is returned to the pool and taken again on each refresh, so only one is
		// held under m_goInfoIconRoot at a time.
		if(m_goInfoIcon != null)
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon",m_goInfoIcon);
		m_goInfoIcon = null;
	
		if(m_scrSelectIcon != null)
			m_scrSelectIcon.setStatusEnable(ItemIcon.StatusType.Selected, true);
		m_goInfoIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", m_goInfoIconRoot);

		ItemIcon itemIcon = m_goInfoIcon.GetComponent<ItemIcon>();
		itemIcon.SetDisplay(m_cSelectItem);


		m_labelInfoName.text = m_cSelectItem.Name;
		m_labelInfoHaveCount.text = m_cSelectItem.Count.ToString();
		m_labelInfoDesc.text = m_cSelectItem.Desc;
		m_labelInfoCurHaveCount.text = string.Concat("/", m_cSelectItem.Count);

		// Each refresh resets the use count to 1 and moves the slider to match.
		m_nSelectItemCount = 1;
		setSlilder(m_nSelectItemCount);

		// The use controls appear only for action point use items and for box items, both with a
		// Count above 0; a use_item with any other effect type hides them.
		bool bCheckAP = false;

		if(m_cSelectItem.Count > 0 )
		{
			if(m_cSelectItem.Category == Item_Category.use_item )
			{
				if(m_cSelectItem.EffectType == Item_EffectType.action_point)
				{
					bCheckAP = true;
				}
			}
			else if(m_cSelectItem.Category == Item_Category.box_item )
				bCheckAP = true;
		}
		
		m_goInfoUseRoot.SetActive(bCheckAP);
		m_btnInfoLimitDate.SetActive(false);
	}

	/// <summary>
	/// Stores the count and maps it onto the slider with InverseLerp over 1..Count; Count 5 and a
	/// count of 3 give 0.5.
	/// </summary>
	void setSlilder(int _nCur)
	{
		m_nSelectItemCount = _nCur;
		m_sliderInfoUse.value = Mathf.InverseLerp(1, m_cSelectItem.Count, _nCur);
		m_labelInfoCurUseCount.text = m_nSelectItemCount.ToString();
	}

	#region UISlider
	private void onSliderDrag()
	{
		if(m_cSelectItem == null)
			return;

		if(m_bIsBtnClick)
		{
			m_bIsBtnClick = false;
			return;
		}
		// Maps the slider back to a count; Count 5 and value 0.6 give 3.4, which the cast
		// truncates to 3, so the top count is reached only at value 1.
		float per = Mathf.Lerp(1, m_cSelectItem.Count, m_sliderInfoUse.value);

		int nCur = (int)per;

		setSlilder(nCur);
	}
	
	private void onSliderDragFinished()
	{

	}
	#endregion

	// 사용할 갯수
	void EventMinus(GameObject _go)
	{
		// Stops at 1.
		int nCur = m_nSelectItemCount-1;
		if(nCur <= 0)
			return;

		m_bIsBtnClick = true;
		setSlilder(nCur);
	}
	
	void EventPlus(GameObject _go)
	{
		int nCur = m_nSelectItemCount+1;

		// Stops at the item's Count.
		if(nCur > m_cSelectItem.Count)
			return;

		m_bIsBtnClick = true;
		setSlilder(nCur);
	}

	void EventLimitData(GameObject _go)
	{
		UIPopup_ItemExpirationDataList popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemExpirationDataList>(PopupType.ItemExpriationDateList);

		if(popup != null)
		{
			popup.Set(m_cSelectItem);
		}

	}

	void EventBack(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(true);
	}

	#endregion
}
