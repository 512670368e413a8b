/*
 * Shows one tab of the special shop, chosen by m_eMenuType: stone packs, VIP packs or special
 * packs. setEnable takes the tab's item list from its argument and starts coRefreshContent.
 * coRefreshContent picks the row prefab, fills or hides the VIP progress block and sizes the
 * recycle scroll view to the list. Each row gets cbItemSelect; a buy click opens a detail popup
 * that calls back cbItemBuy. There, stone and special packs pass an age check before an in-app
 * purchase, while VIP packs are bought with a server request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICont_SpecialShop : UIContent
{
	/// <summary>
	/// Public, so it is set per instance; it picks the row prefab, the row component type in
	/// cbItemUpdate and the purchase path in cbItemBuy.
	/// </summary>
	public VipShopMenu m_eMenuType;

	#region UI Variable
	[SerializeField]
	private UITexture m_textureBanner;

	[SerializeField]
	private UILabel m_labelNowMsg;

	[SerializeField]
	private UILabel m_labelVip;

	[SerializeField]
	private UILabel m_labelNeedStone;

	[SerializeField]
	private UILabel m_labelNextVip;

	[SerializeField]
	private UILabel[] m_labelNextVipMsg;

	[SerializeField]
	private UIButton m_btnPrivilege;

	[SerializeField]
	private UILabel m_labelPrivilege;

	[SerializeField]
	private GameObject m_goVipInfo;

	[SerializeField]
	private UIRecycleScrollView m_scrollView;

	[SerializeField]
	private UISlider m_sliderNeedCoin;
	#endregion

	#region Data Variable

	/// <summary>
	/// Rows for the current tab, held by reference to the list passed into setEnable.
	/// </summary>
	private List<master_special_shop_item_packRow> m_listItemRow;

	#endregion

	#region Behavior Function

	void Awake()
	{
		m_btnPrivilege.SetEventOnClick( EventPrivilege );

		GlobalUtils.SetUISound( gameObject );
	}

	void OnDisable()
	{
		if( null != m_listItemRow )
		{
			// Clear empties that same list object, so the caller's list is emptied too when this
			// content is disabled.
			m_listItemRow.Clear();
		}
	}
	#endregion

	#region Override Function
	public override void setEnable( object _obj = null )
	{
		base.setEnable( _obj );

		// The as cast gives null for any other argument type, and coRefreshContent reads its
		// Count, so a list of this type must be passed.
		m_listItemRow = ( _obj as List<master_special_shop_item_packRow> );

		m_labelNowMsg.text = SystemString.Get( "msg_now" );
		m_labelNextVipMsg[ 0 ].text = SystemString.Get( "word_next" );
		m_labelNextVipMsg[ 1 ].text = SystemString.Get( "word_upon_purchase" );
		m_labelNextVipMsg[ 2 ].text = SystemString.Get( "word_become" );

		TransparentLoading.Process( true, coRefreshContent() );
	}

	public override void setDisable()
	{
		base.setDisable();

		if( null != m_scrollView )
		{
			m_scrollView.Destory();
		}
	}

	protected override IEnumerator coRefreshContent()
	{
		// The scroll view is built only after one frame has passed.
		yield return null;

		// The stone-pack prefab is the default. Only vip and special override it, and special also
		// hides the VIP block.
		string strPath = "UI/Prefab/Scr_SpecialShopStoneItem";

		switch( m_eMenuType )
		{
		case VipShopMenu.platform_coin:
			setVipInfo( true );
			break;

		case VipShopMenu.vip:
			strPath = "UI/Prefab/Scr_SpecialShopVipItem";
			setVipInfo( true );
			break;

		case VipShopMenu.special:
			strPath = "UI/Prefab/Scr_SpecialShopSpItem";
			setVipInfo( false );
			break;
		}

		m_scrollView.Init( strPath, m_listItemRow.Count, cbItemUpdate, true );
		m_scrollView.InitPosition( false );
	}

	void setVipInfo( bool _bIsShow )
	{
		if( true == _bIsShow )
		{
			m_goVipInfo.SetActive( true );

			int nCurVip = MonoSingleton<AccountManager>.Instance.MyPageData.vip;

			string strVipMsg = string.Format( "VIP{0}", MonoSingleton<AccountManager>.Instance.MyPageData.vip );
			m_labelVip.text = strVipMsg;

			master_vipRow cNextVipRow = Singleton<TableManager>.Instance.vipList.GetRow( nCurVip + 1 );

			// No row for the next level means the player is at the top level. The next label then
			// repeats the current level, the need label shows 0 and the slider is set to 0 of 100,
			// which is empty.
			if( null == cNextVipRow )
			{
				strVipMsg = string.Format( "VIP{0}", nCurVip );
				m_labelNextVip.text = strVipMsg;
				m_labelNeedStone.text = "0";
				setNeedCoinSlider( 0.0f, 100.0f );
			}
			else
			{
				strVipMsg = string.Format( "VIP{0}", cNextVipRow.id );
				m_labelNextVip.text = strVipMsg;
				// Stones still needed are the next level's total minus all stones paid so far:
				// 3000 minus 1800 gives 1200.
				long nNeedStone = cNextVipRow.total_pf_coin_1 - MonoSingleton<AccountManager>.Instance.Cash_TotalPaid;

				m_labelNeedStone.text = nNeedStone.ToString();

				// From VIP 1 up, the bar shows progress within the current tier: a current total
				// of 1000, a next total of 3000 and 1800 paid give 800 of 2000, or 0.4. At VIP 0
				// it is paid over the next total, such as 50 of 200, or 0.25.
				if( nCurVip > 0 )
				{
					master_vipRow cCurVipRow = Singleton<TableManager>.Instance.vipList.GetRow( nCurVip );
					nNeedStone = MonoSingleton<AccountManager>.Instance.Cash_TotalPaid - cCurVipRow.total_pf_coin_1;
					long nMaxStone = cNextVipRow.total_pf_coin_1 - cCurVipRow.total_pf_coin_1;

					setNeedCoinSlider( nNeedStone, nMaxStone );
				}
				else
				{
					setNeedCoinSlider( MonoSingleton<AccountManager>.Instance.Cash_TotalPaid, cNextVipRow.total_pf_coin_1 );
				}
			}
		}
		else
		{
			m_goVipInfo.SetActive( false );
		}
	}

	void setNeedCoinSlider( float _fCur, float _fMax )
	{
		// A zero range would make the float division Infinity or NaN, so the bar is set empty
		// instead.
		if( _fMax == 0.0f )
		{
			m_sliderNeedCoin.value = 0.0f;
		}
		else
		{
			float fPer = _fCur / _fMax;
			m_sliderNeedCoin.value = fPer;
		}
	}
	#endregion

	#region Private Function
	void cbItemUpdate( GameObject _go, int _nIndex )
	{
		switch( m_eMenuType )
		{
		case VipShopMenu.platform_coin:
			{
				UIScr_SpecialShopStoneItem cItem = _go.GetComponent<UIScr_SpecialShopStoneItem>();
				if( null != cItem )
				{
					cItem.Set( m_listItemRow[ _nIndex ], cbItemSelect );
				}
			}
			break;

		case VipShopMenu.vip:
			{
				UIScr_SpecialShopVipItem cItem = _go.GetComponent<UIScr_SpecialShopVipItem>();
				if( null != cItem )
				{
					cItem.Set( m_listItemRow[ _nIndex ], cbItemSelect );
				}
			}
			break;

		case VipShopMenu.special:
			{
				UIScr_SpecialShopSpItem cItem = _go.GetComponent<UIScr_SpecialShopSpItem>();
				if( null != cItem )
				{
					cItem.Set( m_listItemRow[ _nIndex ], cbItemSelect );
				}
			}
			break;
		}
	}

	void cbBannerLoadFinish( string url )
	{
		m_textureBanner.mainTexture = MonoSingletonDontDestroyed<BannerDataProcess>.Instance.GetTexture( url );
	}
	#endregion

	#region Event Function
	void EventPrivilege( GameObject _go )
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set( ScreenState.Vip );
	}

	void cbItemSelect( bool _bIsClick, master_special_shop_item_packRow _cData )
	{
		// True opens the purchase popup, whose confirm calls cbItemBuy; false only opens the pack
		// detail popup.
		if( true == _bIsClick )
		{
			UIPopup_ShopDetailsBuy popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ShopDetailsBuy>( PopupType.ShopDetailsBuy, true );
			if( null != popup )
			{
				popup.Set( _cData, cbItemBuy );
			}
		}
		else
		{
			Debug.Log( "아이템 정보 보기 : " + _cData.name );
			// 선택된 아이템의 정보 보기
			UIPopup_ItemPackDetail popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemPackDetail>( PopupType.ItemPackDetail, true );
			if( null != popup )
			{
				popup.Set( _cData );
			}
		}
	}

	void cbItemBuy( master_special_shop_item_packRow _cData )
	{
		Debug.Log( "아이템 구매 : " + _cData.name );

		switch( m_eMenuType )
		{
		case VipShopMenu.platform_coin:
		{
			// Until bIsBuyFirstStoneCheck is set, the age verification popup is shown and no
			// purchase starts; the special tab applies the same check.
			if( false == MonoSingleton<AccountManager>.Instance.bIsBuyFirstStoneCheck )
			{
				UIPopup_AgeVerification01 popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_AgeVerification01>( PopupType.AgeVerification01, true );
				if( null != popup )
				{
					popup.Set();
				}
			}
			else
			{
				master_special_shop_itemRow cRow = Singleton<TableManager>.Instance.special_shop_itemList.GetRow( _cData.id );
				Debug.Log( cRow.special_shop_item_pack_id );
				MonoSingletonDontDestroyed<IAPManager>.Instance.BuyConsumable( _cData );
			}
		}
			break;

		case VipShopMenu.vip:
			Debug.Log( _cData.id );
			// VIP packs are bought through a server request with the pack id, not through in-app
			// purchase.
			TransparentLoading.Process( false, MonoSingleton<APIRequest>.Instance.coSpecialShopBuyShopItem( _cData.id ) );
			break;

		case VipShopMenu.special:
		{
			if( false == MonoSingleton<AccountManager>.Instance.bIsBuyFirstStoneCheck )
			{
				UIPopup_AgeVerification01 popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_AgeVerification01>( PopupType.AgeVerification01, true );
				if( null != popup )
				{
					popup.Set();
				}
			}
			else
			{
				MonoSingletonDontDestroyed<IAPManager>.Instance.BuyConsumable( _cData );
			}
		}
			break;
		}
	}

	/// <summary>
	/// Grants each listed item in turn and waits for each request before the next, taking category
	/// and effect type from the item table. Only after all of them finish does the get-all popup
	/// list the items.
	/// </summary>
	IEnumerator coDelayGetAll( List<master_special_shop_itemRow> _listRow )
	{
		{
			int i = 0;
			while( i < _listRow.Count )
			{
				master_itemRow cItem = Singleton<TableManager>.Instance.itemList.GetRow( _listRow[ i ].item_id );
				yield return MonoSingleton<APIRequest>.Instance.coDebugItemGrant( cItem.category, cItem.effect_type, _listRow[ i ].item_id, _listRow[ i ].item_count );
				i++;
			}
		}

		UIPopup_ItemGetAll popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemGetAll>( PopupType.ItemGetAll, true );
		if( null != popup )
		{
			popup.Set( GetItemType.Special, _listRow );
		}
	}
	#endregion
}
