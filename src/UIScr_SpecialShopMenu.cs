/*
 * One menu tab for a special shop entry. Set stores the row and callback, maps the row's shop_type
 * string to a VipShopMenu value, and shows badge, name and icon. setSelect checks the tab when its
 * menu matches the given one, and a click passes the stored row to the callback.
 */
using UnityEngine;

public class UIScr_SpecialShopMenu : UIRecycleScrollItem
{
    #region SerializeField
    [SerializeField] private    UIToggle        m_toggleMenu    = null;
    [SerializeField] private    UIStateToggle   m_toggleIcon    = null;
    [SerializeField] private    UILabel         m_labelName     = null;
    [SerializeField] private    UIStateToggle   m_toggleBadge   = null;
    #endregion SerializeField

    #region variable
    System.Action<master_special_shopRow>   m_Action    = null;
    master_special_shopRow                  Base        = null;
    private VipShopMenu m_ShopMenu;
    #endregion variable

    #region UNITY_FUNC
    void Awake()
    {
        // The click handler is attached to the toggle itself, so tapping the tab both toggles it
        // and reports the row.
        m_toggleMenu.SetEventOnClick( EventSelect );
        GlobalUtils.SetUISound( gameObject );
    }
    #endregion UNITY_FUNC

    /// <summary>
    /// product_idとは関係ない、特殊ショップの内容.
    /// </summary>
    /// <param name="_cData"></param>
    /// <param name="_Action"></param>
    public  void    Set( master_special_shopRow _cData, System.Action<master_special_shopRow> _Action, bool _bIsBadge )
    {
        Base        = _cData;
        m_Action    = _Action;
        m_ShopMenu  = GetVipShopMenuEnum( Base.shop_type );

        if( _bIsBadge == true )
        {
            // Badge state 1 is used when a badge is requested and state 0 otherwise.
            m_toggleBadge.SetToggleState( 1 );
        }
        else
        {
            m_toggleBadge.SetToggleState( 0 );
        }
        m_labelName.text    = SB.Str( _cData.name );

        // Icon state is id − 1, so the entry with id 1 uses state 0.
        m_toggleIcon.SetToggleState( _cData.id - 1 );// 項目のIDは必ず1から始まるため.
    }

    /// <summary>
    /// Any shop_type not listed, null included, maps to platform_coin, so such a tab is checked
    /// together with the platform_coin tab.
    /// </summary>
    private VipShopMenu GetVipShopMenuEnum (string shopType)
    {
        switch (shopType)
        {
            case "platform_coin":
                return VipShopMenu.platform_coin;
            case "vip":
                return VipShopMenu.vip;
            case "special":
                return VipShopMenu.special;
            default:
                return VipShopMenu.platform_coin;
        }
    }

    public  void    setSelect( VipShopMenu menu )
    {
        // The owner calls this on each tab with the current menu; every tab whose mapped menu
        // matches is checked and the rest are unchecked.
        if (menu == m_ShopMenu)
        {
            m_toggleMenu.value = true;
        }
        else
        {
            m_toggleMenu.value = false;
        }
    }

    //////////////////////////////////////////////////////////////////////
    //
    // 押下
    //
    #region Events

    private void    EventSelect( GameObject _go )
    {
        if( m_Action != null )
        {
            m_Action( Base );
        }
    }
    #endregion Events
}
