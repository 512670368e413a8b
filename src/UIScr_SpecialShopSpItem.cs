/*
 * One purchasable item pack in the special shop. Set stores the row and callback, formats the name
 * and price, and picks artwork by pack id. It looks the pack up in the shop process's sorted list
 * to show the buy count or the sold-out marker, and shows the sale period only for end dates
 * before 2030. The detail button opens the pack popup, and the select button passes true and the
 * row to the callback.
 */
using UnityEngine;

public class UIScr_SpecialShopSpItem : UIRecycleScrollItem
{
    #region SerializeField
    [SerializeField] private    UILabel         m_labelName         = null;
    [SerializeField] private    UILabel         m_labelBuyCount     = null;
    [SerializeField] private    UILabel         m_labelTerm         = null;
    [SerializeField] private    UILabel         m_labelPrice        = null;
    [SerializeField] private    GameObject      m_goSoldOut         = null;
    [SerializeField] private    UIButton        m_btnDetail         = null;
    [SerializeField] private    UIStateToggle   m_toggleImg         = null;
    [SerializeField] private    UIButton_Custom m_btnSelect         = null;
    #endregion SerializeField

    #region variable
    private master_special_shop_item_packRow m_cData = null;
    private System.Action<bool, master_special_shop_item_packRow> m_Action = null;

    #endregion variable

    #region UNITY_FUNC
    void Awake()
    {
        m_btnDetail.SetEventOnClick( EventDetail );
    }

    /// <summary>
    /// Subscribing on enable and removing on disable keeps a disabled or pooled row from holding
    /// the handler and stops repeated enables from adding it twice.
    /// </summary>
    void OnEnable()
    {
        m_btnSelect.m_ActionClick += EventClick;
    }

    void OnDisable()
    {
        m_btnSelect.m_ActionClick -= EventClick;
    }
    #endregion UNITY_FUNC

    //////////////////////////////////////////////////////////////////////
    //
    // アイテム作成
    //

    public  void    Set( master_special_shop_item_packRow _cData, System.Action<bool, master_special_shop_item_packRow> _acClick )
    {
        m_cData = _cData;
        m_Action    = _acClick;

        // Splits on '・' and puts a line break before the second part, so "A・B" becomes "A",
        // newline, "・B"; with more parts, only the first two are shown.
        string[] strName    = m_cData.name.Split( '・' );
        if( strName.Length >= 2 )
        {
            m_labelName.text    = SB.Str( strName[ 0 ], "\n" , "・", strName[ 1 ] );
        }
        else
        {
            m_labelName.text    = m_cData.name;
        }

        // Price is the yen sign followed by selling_token_count.
        m_labelPrice.text   = SB.Str( "￥", m_cData.selling_token_count.ToString() );

        // Only ids 10, 11 and 12 choose an image; any other id leaves the toggle at whatever state
        // the recycled row already had.
        if( m_cData.id == 10 )
        {
            m_toggleImg.SetToggleState( 2 );
        }
        else
        if( m_cData.id == 11 )
        {
            m_toggleImg.SetToggleState( 1 );
        }
        else
        if( m_cData.id == 12 )
        {
            m_toggleImg.SetToggleState( 0 );
        }

        {
            bool    bIsBuy  = false;
            // A matching entry in the sorted list hides the sold-out marker and shows its buy
            // count against its buyable_number; entries with id 0 are skipped. With no match, the
            // count shows 0 of the master row's buyable_number and the pack is marked sold out.
            foreach( SpecialShop_GetShopObjects.ShopData _cShop in MonoSingleton<ShopDataProcess>.Instance.GetSortedSpecialShopItemList())
            {
                if( _cShop.id == 0 ) continue;
                if( m_cData.id == _cShop.id )
                {
                    m_goSoldOut.SetActive( false );
                    bIsBuy = true;
				    m_labelBuyCount.text = SB.FormatStr( SystemString.Get( "msg_buy_count_limit" ), _cShop.buy_count, _cShop.buyable_number ) ;
                }
            }
            if( bIsBuy == false )
            {
                m_labelBuyCount.text = SB.FormatStr( SystemString.Get( "msg_buy_count_limit" ), 0, m_cData.buyable_number ) ;
                m_goSoldOut.SetActive( true );
            }
        }

        {
			// An end year of 2030 or later is treated as no end date and leaves the term blank;
			// otherwise the raw start and end strings are shown on two lines.
			if( !string.IsNullOrEmpty( m_cData.selling_end_datetime ) && System.DateTime.Parse( m_cData.selling_end_datetime ).Year < 2030 )
			{
				m_labelTerm.text	= SB.Str( m_cData.selling_start_datetime, "~\n", m_cData.selling_end_datetime );
			}
			else
			{
	            m_labelTerm.text	= string.Empty;
			}
        }
    }

    //////////////////////////////////////////////////////////////////////
    //
    // 押下
    //
    #region Events

    private void    EventDetail( GameObject _go )
    {
        UIPopup_ItemPackDetail dialogBox = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemPackDetail>( PopupType.ItemPackDetail, true, false );
        if( dialogBox != null )
        {
            dialogBox.Set( m_cData );
        }
    }

    private void    EventClick()
    {
        if( m_Action != null )
        {
            m_Action( true, m_cData );
        }
    }
    //
    #endregion Events
}
