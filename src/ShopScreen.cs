/*
 * Shows a shop menu and the item list of the selected shop, with a refresh cost, the owned amount
 * of the shop's currency and a countdown to the next reset. OnLoading fetches the shop lists,
 * picks the starting shop from a value ScreenManager hands over, requests that shop's items and
 * the player's items, then shows unlock popups for shop content. RefreshShopItemList rebuilds the
 * item list from ShopDataProcess and restarts the countdown coroutine. Items come from two lists
 * in ShopDataProcess read at the same index: item ids and remaining buy counts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopScreen : ScreenBase
{
	public UIButton					btnBack;
	public UIButton					btnUpdate;
	public UILabel					labelUpdateLabelCash;
	public UIButton					btnLaw1;
	public UIButton					btnLaw2;
	public UILabel					labelLaw1;
	public UILabel					labelLaw2;
	public UILabel					labelRemainTime;
	public UIButton					btnSpecialShop;
	public UIRecycleScrollView		scrollview;
	public UIRecycleScrollView		scrollview_item;
	public GameObject				goCost;
	public GameObject				goRefresh;
	public Transform				tsmCostIcon;
	/// <summary>
	/// Icon for the shop's currency item, taken from UIPool and returned there before each
	/// replacement.
	/// </summary>
	ItemIcon						costIcon;
	GameObject						goCostIcon;
	public UILabel					m_labelOwnCoin;


	List<MasterShopType>	sortedShopList;
	MasterShopType			currentShop;
	/// <summary>
	/// Handle of the running countdown, kept so RefreshShopItemList can stop it before starting
	/// another.
	/// </summary>
	Coroutine				remainCoroutine;
	/// <summary>
	/// Keys of unlock entries already shown, removed from the unlock dictionary after iteration
	/// ends.
	/// </summary>
	List<string> 			deleteList;

	ShopType				m_eCurType;

	void Awake()
	{
		btnBack.SetEventOnClick( EventBack );
		btnSpecialShop.SetEventOnClick( EventSpecialShop );
		btnUpdate.SetEventOnClick( EventUpdate );
		btnLaw1.SetEventOnClick( EventLaw );
		btnLaw2.SetEventOnClick( EventLaw2 );
		
		GlobalUtils.SetUISound( gameObject );
		btnBack.SoundCancel();
	}

	public override void OnEnter() 
	{
	}
	public override void OnExit() 
	{
		remainCoroutine = null;
		Release();
	}

	public void Release()
	{
		if( scrollview != null )
		{
			scrollview.Destory();
		}
		if( scrollview_item != null )
		{
			scrollview_item.Destory();
		}
	}

	void EventBack( GameObject go )
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen();
	}

	public override IEnumerator OnLoading()
	{
		// Waits for the end of the frame before setting labels and sending requests.
		yield return new WaitForEndOfFrame();

		labelLaw1.text = SystemString.Get( "word_goods_law" );
		labelLaw2.text = SystemString.Get( "word_bill_payment_law" );

		yield return MonoSingleton<APIRequest>.Instance.coShopGetShopListObjects();
		sortedShopList = MonoSingleton<ShopDataProcess>.Instance.GetSortedShopList();

		// Clears both scroll lists before the shop menu is rebuilt.
		Release();

		// objMenuSend carries the wanted shop type from the previous screen; it is consumed once
		// and reset so later entries default to the normal shop.
		if( MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend != null )
		{
			m_eCurType = (ShopType)MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend;
		}
		else
		{
			m_eCurType = ShopType.normal;
		}
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = null;

		// The menu is built even when the list is empty, so it then appears with zero rows.
		scrollview.Init("UI/Prefab/Scr_NormalShopMenu", sortedShopList.Count, EventListUpdate, true );
		scrollview.InitPosition(false);

		if( sortedShopList.Count <= 0 )
		{
			yield break;
		}

		// The shop type's numeric value is used as its position in the sorted list; with two shops
		// a value of 2 gives 3 > 2, and loading stops without selecting a shop.
		if( (int)m_eCurType + 1 > sortedShopList.Count )
		{
			yield break;
		}

		if( sortedShopList[(int)m_eCurType] == null )
		{
			yield break;
		}
		
		currentShop = sortedShopList[(int)m_eCurType];

		yield return MonoSingleton<APIRequest>.Instance.coShopGetShopObjects( currentShop.type, 0 );
		yield return MonoSingleton<APIRequest>.Instance.coPlayerGetItemList(string.Empty, string.Empty);

		// Started without waiting, so OnLoading finishes while unlock popups still play.
		StartCoroutine( coUnlockEventProcess() );
	}

	IEnumerator coUnlockEventProcess()
	{
		int helpPostId = 0;
		Dictionary<string, master_contentRow> unLockEvent = MonoSingleton<ContentsDataProcess>.Instance.UnLockContent;

		if( deleteList == null )
		{
			deleteList = new List<string>();
		}
		else
		{
			deleteList.Clear();
		}

		// Only entries with scene_id 4 whose key maps to the shop content type are handled; each
		// shows a release popup for four seconds before closing it, so several unlocks play one
		// after another.
		foreach (KeyValuePair<string, master_contentRow> pair in unLockEvent.GCFreeIterator())
		{
			if( pair.Value.scene_id == 4 )
			{
				ContentType eType = GD.ContentType.toEnum(pair.Key);
				if (eType != ContentType.shop)
				{
					continue;
				}


				UIPopup_ContentRelease popup = null;
				popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ContentRelease>( PopupType.ContentRelease );
				if( popup != null )
				{
					popup.Set( pair.Value.content_unlock_desc );
					
				}
				// Overwritten on each match, so only the last matched entry's help post is opened.
				helpPostId = pair.Value.help_post_id;
				
				if( deleteList == null )
				{
					deleteList = new List<string>();
				}
				
				deleteList.Add( pair.Key );
				
				
				yield return new WaitForSeconds( 4.0f );
				popup.ClosePopup();
			}
		}

		// Removal waits until the loop ends so the dictionary is not changed while being
		// enumerated.
		if( deleteList != null )
		{
			for( int i=0; i<deleteList.Count; ++i )
			{
				unLockEvent.Remove( deleteList[i] );
			}
		}

		if( helpPostId > 0 )
		{
			GLink.sharedInstance().executeArticle( helpPostId );
		}
	}

	void EventListUpdate( GameObject go, int index )
	{
		UIScr_NormalShopMenu scrItem = go.GetComponent<UIScr_NormalShopMenu>();

		if( scrItem != null )
		{
			scrItem.Set( sortedShopList[index], m_eCurType, onSelectedShop ); 
		}
	}

	void EventItemListUpdate( GameObject go, int index )
	{
		UIScr_NormalShopItem scrItem = go.GetComponent<UIScr_NormalShopItem>();

		if( scrItem != null )
		{
			// The row index maps to an item id in CurrentShopItemList; a remaining count of zero
			// at the same index in the buy list marks the item sold out.
			master_shop_itemRow row = Singleton<TableManager>.Instance.shop_itemList.GetRow( MonoSingleton<ShopDataProcess>.Instance.CurrentShopItemList[index] );
			bool isSoldOut = MonoSingleton<ShopDataProcess>.Instance.CurrentShopBuyItemList[index] == 0;
			scrItem.Set( currentShop.id, row, isSoldOut, index, onSelectedItem ); 
		}
	}

	/// <summary>
	/// Selecting the current shop again does nothing; otherwise the item request is handed to the
	/// loading overlay and the current type and shop switch right after.
	/// </summary>
	void onSelectedShop( MasterShopType shopData )
	{
		ShopType eType = GD.ShopType.toEnum(shopData.type);
		if (m_eCurType == eType)
		{
			return;
		}

		TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coShopGetShopObjects( shopData.type, 0 ) );
		m_eCurType = eType;
		currentShop = shopData;
	}

	void onSelectedItem( master_shop_itemRow row, int index )
	{
		UIPopup_ShopDetailsBuy uiPop = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ShopDetailsBuy>( PopupType.ShopDetailsBuy );
		
		if( uiPop != null )
		{
			// Finds the row's position by matching its id in the item list; with no match it stays
			// 0.
			int nPos = 0;
			for(int i=0 ; i < MonoSingleton<ShopDataProcess>.Instance.CurrentShopBuyItemList.Count; ++i )
			{
				if( row.id == MonoSingleton<ShopDataProcess>.Instance.CurrentShopItemList[i] )
				{
					nPos = i;
					break;
				}
			}

			uiPop.Set( currentShop, row, index );
			uiPop.setScrollPos(nPos);
		}
	}

	void BuyItem( MasterShopType shopType, master_shop_itemRow shopItemRow, int index )
	{
		// With enough tokens the item's position is looked up the same way and sent with the
		// purchase; otherwise a message names the token item, or leaves the name empty when the
		// item table has no row for it.
		bool isNotEnoughToken = MonoSingletonDontDestroyed<GD>.Instance.NotEnoughToken( shopItemRow.selling_token_item_id, shopItemRow.selling_token_count );
		if( isNotEnoughToken == false )
		{
			int nPos = 0;
			for( int i=0; i<MonoSingleton<ShopDataProcess>.Instance.CurrentShopBuyItemList.Count; ++i )
			{
				if( shopItemRow.id == MonoSingleton<ShopDataProcess>.Instance.CurrentShopItemList[i] )
				{
					nPos = i;
					break;
				}
			}
			Debug.Log(nPos);
			TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coShopBuyShopItem( shopType.type, index, nPos ) );
		}
		else
		{
			string itemName = string.Empty;
			master_itemRow m_ItemListRow = Singleton<TableManager>.Instance.itemList.GetRow( shopItemRow.selling_token_item_id );
			if( m_ItemListRow != null )
			{
				itemName = m_ItemListRow.name;
			}
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox( SB.FormatStr( SystemString.Get("msg_not_enough_token"), itemName ) );
		}
	}


	void ClearDeckUnitList()
	{
	}

	/// <summary>
	/// Waits 0.1 seconds, then scrolls horizontally to half the given number using integer
	/// division, so 7 scrolls to item 3.
	/// </summary>
	IEnumerator coDelayMoveScroll(int _nItemNum)
	{
		yield return new WaitForSeconds(0.1f);
		scrollview_item.MoveByItemHorizontal( _nItemNum/2, scrollview_item.grid.cellWidth );
	}

	public void RefreshShopItemList( int start_scroll = 0 )
	{
		if( scrollview_item != null )
		{
			scrollview_item.Destory();
		}

		scrollview_item.Init("UI/Prefab/Scr_NormalShopItem", MonoSingleton<ShopDataProcess>.Instance.CurrentShopItemList.Count, EventItemListUpdate, true );
		// A start_scroll of 0 keeps the list at its start; any other value scrolls later through
		// coDelayMoveScroll.
		bool bMove = start_scroll == 0 ? false : true;
		scrollview_item.InitPosition( false );
		if( bMove )
		{
			StartCoroutine( coDelayMoveScroll( start_scroll ) );
		}

		ItemBase pBase;
		master_shopRow m_ShopInfoRow = Singleton<TableManager>.Instance.shopList.GetRow( currentShop.id );
		// Shops with a currency item show its icon and owned amount in place of the refresh
		// control.
		if( m_ShopInfoRow != null && m_ShopInfoRow.use_item_id > 0 )
		{
			goRefresh.SetActive( false );
			goCost.SetActive( true );

			// The previous cost icon goes back to the pool before a new one is taken, so repeated
			// refreshes don't pile up icons.
			if( goCostIcon != null )
			{
				MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/Ico_ItemIcon", goCostIcon );
				goCostIcon = null;
			}

			goCostIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmCostIcon);
			costIcon = goCostIcon.GetComponent<ItemIcon>();

			StartCoroutine(costIcon.SetAsync( m_ShopInfoRow.use_item_id, null, true, ()=> {
				costIcon.SetActiveCount(false);
				costIcon.SetActiveFrame(false);
			}));

			master_itemRow m_ShopUseItemRow = Singleton<TableManager>.Instance.itemList.GetRow( m_ShopInfoRow.use_item_id );
			if( m_ShopUseItemRow != null )
			{
				// Token currencies read their balance from account data by effect type, with
				// unknown types showing empty; any other item shows its inventory count.
				if( GD.ItemCategory.toEnum(m_ShopUseItemRow.category) == Item_Category.token )
				{
					switch( GD.ItemEffectType.toEnum( m_ShopUseItemRow.effect_type ) )
					{
						case Item_EffectType.game_coin: m_labelOwnCoin.text = MonoSingleton<AccountManager>.Instance.MyPageData.game_coin_1.ToString(); break;
						case Item_EffectType.colosseo_coin: m_labelOwnCoin.text = MonoSingleton<AccountManager>.Instance.MyPageData.colosseo_coin.ToString(); break;
						case Item_EffectType.platform_coin: m_labelOwnCoin.text = MonoSingleton<AccountManager>.Instance.Cash_All.ToString(); break;
						default: m_labelOwnCoin.text = string.Empty; break;
					}
				}
				else
				{
					pBase = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(m_ShopInfoRow.use_item_id);
					if (pBase != null)
					{
						m_labelOwnCoin.text = SB.NumberStr( pBase.Count );
					}
					else
					{
						m_labelOwnCoin.text = string.Empty;
					}
				}
			}
		}
		else
		{
			goCost.SetActive( false );
			goRefresh.SetActive( true );
		}

		// The refresh cost is wrapped in red NGUI color tags when it exceeds Cash_All; a cost of
		// zero shows the free label.
		if( MonoSingleton<ShopDataProcess>.Instance.RefreshShopCost > 0 )
		{
			string strBuyUpdate = SB.FormatStr( SystemString.Get("word_count"), MonoSingleton<ShopDataProcess>.Instance.RefreshShopCost );
			if( MonoSingleton<ShopDataProcess>.Instance.RefreshShopCost > MonoSingleton<AccountManager>.Instance.Cash_All )
			{
				strBuyUpdate = SB.Str("[ff0000]", strBuyUpdate,"[-]" );
			}

			labelUpdateLabelCash.text = strBuyUpdate;
		}
		else
		{
			labelUpdateLabelCash.text = SystemString.Get( "word_free" );
		}

		// Hours fold whole days in, so 1 day 3 hours shows 27; the format string has positive,
		// negative and zero sections for each field.
		DateTime resetTime = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime.AddSeconds( MonoSingleton<ShopDataProcess>.Instance.ResetSecond );
		TimeSpan remainTimeSpan = resetTime - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
		int hours = 24 * remainTimeSpan.Days + remainTimeSpan.Hours;

		if( MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime < resetTime )
		{
			labelRemainTime.text = SB.Str( SystemString.Get( "msg_remain" ), string.Format( "{0:00;(#,#0);0}:{1:00;(#0);0}:{2:00;(#0);00}", hours, remainTimeSpan.Minutes, remainTimeSpan.Seconds ) );
		}
		else
		{
			labelRemainTime.text = SB.Str( "00:00:00" );
		}

		// Stops the previous countdown so only one coroutine updates the label.
		if( remainCoroutine != null )
		{
			StopCoroutine( remainCoroutine );
		}
		
		remainCoroutine = StartCoroutine( coRemainTime() );
	}
	
	void EventUpdate( GameObject go )
	{
		// A paid refresh asks for confirmation through the popup; a free one requests the update
		// immediately.
		if( MonoSingleton<ShopDataProcess>.Instance.RefreshShopCost > 0 )
		{
			UIPopup_PvPBuyRefreshCount uiPop = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBuyRefreshCount>( PopupType.PvPBuyRefreshCount);
			if( uiPop != null )
			{
				uiPop.Set( UIPopup_PvPBuyRefreshCount.Type.Shop, onEventRefresh, MonoSingleton<ShopDataProcess>.Instance.RefreshShopCost );
			}
		}
		else
		{
			TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coShopUpdateList( currentShop.type ) );
		}
	}

	/// <summary>
	/// OK refreshes the shop list; Buy opens the VIP shop on the platform currency tab.
	/// </summary>
	void onEventRefresh( int _nValue )
	{
		if( _nValue == (int)UIPopup_PvPBuyRefreshCount.ResultStatus.OK )
		{
			TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coShopUpdateList( currentShop.type ) );
		}
		else if( _nValue == (int)UIPopup_PvPBuyRefreshCount.ResultStatus.Buy )
		{
			// objMenuSend tells the VIP shop which tab to open, the same handover this screen
			// reads in OnLoading.
			MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = VipShopMenu.platform_coin;
			MonoSingletonDontDestroyed<ScreenManager>.Instance.Set( ScreenState.VipShop );
		}
	}


	void EventSpecialShop( GameObject _go )
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = VipShopMenu.vip;
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set( ScreenState.VipShop );
	}
	
	IEnumerator coRemainTime()
	{
		float lastTime = Time.realtimeSinceStartup;
		
		while( true )
		{
			// Counts down from ResetSecond by the real time passed since the coroutine started, so
			// with ResetSecond 3600, after 10 seconds 59 minutes 50 seconds remain; the label
			// updates every half second and shows zeros once nothing remains.
			float elapsSecond = MonoSingleton<ShopDataProcess>.Instance.ResetSecond - ( Time.realtimeSinceStartup - lastTime );

			var resetTime = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime.AddSeconds( elapsSecond );
			TimeSpan remainTimeSpan = resetTime - MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
			int hours = 24 * remainTimeSpan.Days + remainTimeSpan.Hours;

			if( MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime < resetTime )
			{
				labelRemainTime.text = SB.Str( SystemString.Get( "msg_remain" ), string.Format( "{0:00;(#,#0);0}:{1:00;(#0);0}:{2:00;(#0);00}", hours, remainTimeSpan.Minutes, remainTimeSpan.Seconds ) );
			}
			else
			{
				labelRemainTime.text = SB.Str( "00:00:00" );
			}

			yield return new WaitForSeconds(0.5f);
		}
	}

	void EventLaw( GameObject go )
	{
		GLink.sharedInstance().executeArticle( 102 );
	}

	void EventLaw2( GameObject go )
	{
		GLink.sharedInstance().executeArticle( 103 );
	}
}
