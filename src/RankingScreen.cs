/*
 * Displays ranking lists for four ranking categories, each split into a Top tab and a Self tab.
 * OnLoading resets to the Top tab and the Colosseo category, fills the category menu, then runs
 * coRefreshItemScreen. That coroutine clears m_dicRankData, switches the visible panel and titles,
 * requests the list for the current category and rebuilds the item list from whatever setRank
 * appended for the current tab. Switching tabs only rebuilds from that cached data, while
 * switching category or unit starts a fresh request. Boss level toggles separately show one
 * matching talk object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankingScreen : ScreenBase
{
	[SerializeField]
	UIToggle[]					m_toggleTopMenu;
	[SerializeField]
	UILabel[]					m_labelTopMenuText;
	
	[SerializeField]
	UIRecycleScrollView			m_scrollView_Menu;
	[SerializeField]
	GameObject[]				m_goRankViewMenu;
	
	[SerializeField]
	UIRecycleScrollView			m_scrollView_Item;

	[SerializeField]
	UILabel						m_labelRankTypeTitle;
	[SerializeField]
	UILabel[]					m_labelInfoTypeTitle;

	[SerializeField]
	UIButton					m_btnUnitList;
	[SerializeField]
	UILabel						m_labelUnitName;
	[SerializeField]
	GameObject					m_goUnitRank_UnitIconRoot;
	/// <summary>
	/// Pooled icon for the selected unit; it is returned to the pool at the start of every refresh
	/// and taken again only for Unit_Power.
	/// </summary>
	GameObject					m_goUnitRank_UnitIcon;

	/// <summary>
	/// Unit whose Unit_Power ranking is requested; when null it falls back to the captain character
	/// the first time that category is refreshed.
	/// </summary>
	UnitData					m_cSelectUnitData;

	[SerializeField]
	UIButton					m_btnBossSelect;
	[SerializeField]
	UISprite					m_spriteBossCurLv;
	[SerializeField]
	UIToggle[]					m_toggleBossLv;

	[SerializeField]
	GameObject[]				m_goBossBattleTalk;

	BossLv						m_eCurBossLv;

	[SerializeField]
	UIButton					m_btnBack;

	/// <summary>
	/// Ranking rows per tab, cleared on every refresh and on exit, then filled through setRank.
	/// </summary>
	Dictionary<TopMenuType, List<RankData>>	m_dicRankData = new Dictionary<TopMenuType, List<RankData>>();
	TopMenuType					m_eMenuType;
	RankType					m_eCurRankType;

	public enum TopMenuType : byte
	{
		Top = 0,
		Self,
	}

	public enum RankType : byte
	{
		Colosseo = 0,
		Deck_Power,
		Unit_Best_Power,
		Unit_Power,

		/// <summary>
		/// End lies past the last category; the menu scroll is built with four rows, one per value
		/// before it, and each row index is cast straight to RankType.
		/// </summary>
		End,
	}

	public enum BossLv : byte
	{
		Normal = 0,
		Hard,
		Ex,
	}

	public class cMenuList
	{
		public int m_nID;
		public string m_strValue = string.Empty;

		public cMenuList()
		{
		}
	}

	void Awake()
	{
		for( int i=0; i<m_toggleTopMenu.Length; ++i )
		{
			m_toggleTopMenu[i].SetEventOnClick( EventTopMenu );
		}

		m_btnUnitList.SetEventOnClick( EventUnitSelect );

		m_btnBossSelect.SetEventOnClick( EventBossSelect );
		for( int i=0; i<m_toggleBossLv.Length; ++i )
		{
			m_toggleBossLv[i].SetEventOnClick( EventBossLv );
		}

		m_btnBack.SetEventOnClick( EventBack );

		GlobalUtils.SetUISound( gameObject );
		m_btnBack.SoundCancel();
	}

	public override IEnumerator OnLoading()
	{
		for( int i=0; i<m_toggleTopMenu.Length; ++i )
		{
			m_toggleTopMenu[i].value = false;
		}
		
		// Toggle zero is treated as the Top tab, matching the reset of m_eMenuType just below.
		m_toggleTopMenu[0].value = true;
		m_eMenuType = TopMenuType.Top;
		m_eCurRankType = RankType.Colosseo;
		
		m_scrollView_Menu.Init("UI/Prefab/Scr_RankMenu", 4, cbMenuUpdate, true );
		m_scrollView_Menu.InitPosition(false);

		m_labelTopMenuText[0].text = SystemString.Get( "screen_ranking" );
		m_labelTopMenuText[1].text = SystemString.Get( "word_rank_before_after" );

		m_labelInfoTypeTitle[0].text = SystemString.Get( "word_ranking" );
		m_labelInfoTypeTitle[1].text = SystemString.Get( "word_player_info" );

		yield return coRefreshItemScreen();
	}

	public override void OnEnter() 
	{
		Debug.Log( "OnEnter By Ranking Screen." );
	}
	public override void OnExit() 
	{
		Debug.Log( "OnExit By Ranking Screen." );
		setRelease();
	}

	/// <summary>
	/// Clears cached rows and destroys both scroll lists, checking each scroll view for null first.
	/// </summary>
	void setRelease()
	{
		m_dicRankData.Clear();

		if( m_scrollView_Menu != null )
		{
			m_scrollView_Menu.Destory();
		}
		if( m_scrollView_Item != null )
		{
			m_scrollView_Item.Destory();
		}
	}

	public void RefreshItemScreen()
	{
		TransparentLoading.Process( true, coRefreshItemScreen() );
	}
	/// <summary>
	/// Runs behind the loading overlay when started through RefreshItemScreen; OnLoading yields it
	/// directly instead.
	/// </summary>
	IEnumerator coRefreshItemScreen()
	{
		m_dicRankData.Clear();

		// The previous unit icon goes back to the pool first, so a category change leaves no stale
		// icon under the icon root.
		if( m_goUnitRank_UnitIcon != null )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/Ico_CharaIcon", m_goUnitRank_UnitIcon, false );
		}
		m_goUnitRank_UnitIcon = null;

		for( int i=0; i<m_goRankViewMenu.Length; ++i )
		{
			if( i == (byte)m_eCurRankType )
			{
				m_goRankViewMenu[i].SetActive(true);
			}
			else
			{
				m_goRankViewMenu[i].SetActive(false);
			}
		}

		switch( m_eCurRankType )
		{
			case RankType.Colosseo:
				{
					m_labelRankTypeTitle.text = SystemString.Get( "screen_pvp_top" );
					m_labelInfoTypeTitle[2].text = SystemString.Get( "word_union_info" );
				}
				break;
			case RankType.Deck_Power:
				{
					m_labelRankTypeTitle.text = SB.Str( SystemString.Get( "screen_pvp_top" ), SystemString.Get( "word_group_power" ) );
					m_labelInfoTypeTitle[2].text = SystemString.Get( "word_union_info" );
				}
				break;
			case RankType.Unit_Best_Power:
				{
					m_labelRankTypeTitle.text = SystemString.Get( "word_unit_all", true );
					m_labelInfoTypeTitle[2].text = SystemString.Get( "word_union_info" );
				}
				break;
			case RankType.Unit_Power:
				{
					m_labelRankTypeTitle.text = SystemString.Get( "word_unit_individual", true );
					m_labelInfoTypeTitle[2].text = SystemString.Get( "word_union_info" );

					if( m_cSelectUnitData == null )
					{
						m_cSelectUnitData = MonoSingleton<CharacterDataProcess>.Instance.CaptainChar;
					}

					m_labelUnitName.text = m_cSelectUnitData.Base.name_ja;
					m_goUnitRank_UnitIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/Ico_CharaIcon", m_goUnitRank_UnitIconRoot.transform );

					CharIcon icChar = m_goUnitRank_UnitIcon.GetComponent<CharIcon>();
					icChar.Set( m_cSelectUnitData.Base );
					icChar.SetColliderEnable(false);
				}
				break;
		}

		// Only Unit_Power sends a target, the selected unit's id; every other category sends 0.
		int nTargetID = 0;
		if( m_eCurRankType == RankType.Unit_Power )
		{
			nTargetID = m_cSelectUnitData.Data.unit_id;
		}
		yield return MonoSingleton<APIRequest>.Instance.coRankGetList( (byte)m_eCurRankType, nTargetID );

		RefreshItem();

		yield return null;
	}

	void RefreshItem()
	{
		// With no rows for the tab the existing item list is left as it was.
		if( m_dicRankData.ContainsKey(m_eMenuType) == false )
		{
			return;
		}

		if( m_scrollView_Item != null )
		{
			m_scrollView_Item.Destory();
		}

		int nCnt = m_dicRankData[m_eMenuType].Count;
		m_scrollView_Item.Init("UI/Prefab/Scr_RankItem", nCnt, cbItemUpdate, true );
		m_scrollView_Item.InitPosition(false);

		// On the Self tab the view scrolls to the player's own row, found by matching UserID; with
		// no such row nothing moves. One row past it is used while nPos + 1 is below MaxItemCount,
		// so with MaxItemCount 20 index 5 becomes 6 and index 19 stays 19.
		if( m_eMenuType == TopMenuType.Self )
		{
			int nPos = -1;
			for( int i=0; i<m_dicRankData[m_eMenuType].Count; ++i )
			{
				if( m_dicRankData[m_eMenuType][i].player_id == MonoSingleton<AccountManager>.Instance.UserID )
				{
					nPos = i;
					break;
				}
			}

			if( nPos == -1 )
			{
				return;
			}

			if( ( nPos + 1 ) < m_scrollView_Item.MaxItemCount )
			{
				nPos += 1;
			}
			m_scrollView_Item.MoveByItem( nPos, m_scrollView_Item.grid.cellHeight );
		}
	}

	/// <summary>
	/// Appends rather than replaces, so rows accumulate if this is called more than once between
	/// clears; a tab's list is created on first use.
	/// </summary>
	public void setRank( List<RankData> _listData, TopMenuType _eType )
	{
		if( m_dicRankData.ContainsKey( _eType ) == false )
		{
			m_dicRankData.Add( _eType, new List<RankData>() );
		}

		m_dicRankData[_eType].AddRange(_listData);
	}

	/// <summary>
	/// The clicked toggle's array position is taken as the TopMenuType value; reselecting the
	/// current tab does nothing, and a change only rebuilds the item list from cached rows without
	/// a new request.
	/// </summary>
	void EventTopMenu( GameObject _go )
	{
		for( int i=0; i<m_toggleTopMenu.Length; ++i )
		{
			if( m_toggleTopMenu[i].gameObject == _go )
			{
				if( (byte)m_eMenuType == i )
				{
					return;
				}
				m_eMenuType = (TopMenuType)(byte)i;

				RefreshItem();
				break;
			}
		}
	}

	void cbMenuUpdate( GameObject _go, int _nIndex )
	{
		UIScr_RankMenu uiScr = _go.GetComponent<UIScr_RankMenu>();
		if( uiScr != null )
		{
			uiScr.Set( (RankType)(byte)_nIndex, cbSelectMenu );
		}
	}

	/// <summary>
	/// Reselecting the current category is ignored; a new one triggers a full refresh with a new
	/// request behind the loading overlay.
	/// </summary>
	void cbSelectMenu( RankType _eType )
	{
		if( m_eCurRankType == _eType )
		{
			return;
		}
		m_eCurRankType = _eType;
		RefreshItemScreen();

		Debug.Log("선택한 메뉴 : " + m_eCurRankType );
	}

	/// <summary>
	/// _nIndex indexes the current tab's row list, whose count sized the scroll in RefreshItem.
	/// </summary>
	void cbItemUpdate( GameObject _go, int _nIndex )
	{
		UIScr_RankItem uiScr = _go.GetComponent<UIScr_RankItem>();
		if( uiScr != null )
		{
			uiScr.Set( m_eCurRankType, m_dicRankData[m_eMenuType][_nIndex] );
		}
	}

	void EventUnitSelect( GameObject _go )
	{
		UIPopup_RankUnitSelect uiPop = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_RankUnitSelect>( PopupType.RankUnitSelect );
		if( uiPop != null )
		{
			uiPop.Set( m_cSelectUnitData, cbUnitSelectOk );
		}
	}

	/// <summary>
	/// Stores the picked unit and refreshes so the Unit_Power list is requested for it.
	/// </summary>
	void cbUnitSelectOk(UnitData _cData)
	{
		m_cSelectUnitData = _cData;
		RefreshItemScreen();
	}

	/// <summary>
	/// Activates only the talk object whose position equals the current BossLv value.
	/// </summary>
	void setBossBattleCheck()
	{
		for( int i=0; i<m_goBossBattleTalk.Length; ++i )
		{
			if( i == (byte)m_eCurBossLv )
			{
				m_goBossBattleTalk[i].SetActive(true);
			}
			else
			{
				m_goBossBattleTalk[i].SetActive(false);
			}
		}
	}

	void setBossLvMenu( int _nIndex )
	{
		m_eCurBossLv = (BossLv)(byte)_nIndex;
		setBossBattleCheck();
	}
	void EventBossSelect( GameObject _go )
	{
		UIPopup_RankBossSelect uiPop = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_RankBossSelect>( PopupType.RankBossSelect );
		if( uiPop != null )
		{
			uiPop.Set( cbBossSelect );
		}
	}

	void cbBossSelect()
	{
	}

	/// <summary>
	/// The clicked toggle's array position becomes the BossLv value.
	/// </summary>
	void EventBossLv( GameObject _go )
	{
		for( int i=0; i<m_toggleBossLv.Length; ++i )
		{
			if( m_toggleBossLv[i].gameObject == _go )
			{
				setBossLvMenu( i );
				break;
			}
		}
	}

	void EventBack( GameObject _go )
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen();
	}
}
