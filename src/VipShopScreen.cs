using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// VIP Shop screen.
/// </summary>
/// <remarks>
/// 편의상 스페셜 상점 등의 단어를 사용한다.
/// Category별로 상점을 나눌 수 있지만 각 Category 별로 등록할 수 있는 상품의 타입은 동일하다.
/// </remarks>
public class VipShopScreen : ScreenBase
{
	#region Serialize Fields

	/// <summary>
	/// 뒤로 가기 버튼.
	/// </summary>
	[SerializeField]
	UIButton m_btnBack;

	/// <summary>
	/// 상품 구매 규정 버튼.
	/// </summary>
	[SerializeField]
	UIButton m_btnGoodsLaw;
	
	/// <summary>
	/// 상품 구매 규정 버튼 라벨.
	/// </summary>
	[SerializeField]
	UILabel m_labelGoodsLaw;
	
	/// <summary>
	/// 결제 정보 이용 약관 버튼.
	/// </summary>
	[SerializeField]
	UIButton m_btnPaymentLaw;
	
	/// <summary>
	/// 결제 정보 이용 약관 버튼 라벨.
	/// </summary>
	[SerializeField]
	UILabel m_labelPaymentLaw;
	
	/// <summary>
	/// 일반 술집 상점 버튼.
	/// </summary>
	[SerializeField]
	UIButton m_btnStuffShop;
	
	/// <summary>
	/// 일반 술집 상점 버튼 라벨.
	/// </summary>
	[SerializeField]
	UILabel m_labelStuffShop;

	/// <summary>
	/// 상점 리스트.
	/// </summary>
	[SerializeField]
	List<UIContent> m_listContent;

	/// <summary>
	/// The m_scroll view_ menu.
	/// </summary>
	[SerializeField]
	UIRecycleScrollView m_scrollView_Menu;

	#endregion

	#region Fields

	/// <summary>
	/// Selected tab; it decides which content section is enabled and which shop id is fetched on
	/// refresh.
	/// </summary>
	VipShopMenu m_eMenu;
	/// <summary>
	/// Badge flags are indexed by casting VipShopMenu to int, so the array must stay at least as
	/// long as the enum.
	/// </summary>
	bool[] m_bIsBadge = new bool[3];
    private List<master_special_shopRow> listMenuRow = new List<master_special_shopRow>();
	/// <summary>
	/// Shop id most recently loaded by coRefreshScreen.
	/// </summary>
	int m_nShopID = -1;

    #endregion

    #region Mono

    void Awake()
	{
        NGUIExtensions.SetEventOnClick(m_btnBack, EventBack);
        NGUIExtensions.SetEventOnClick (m_btnGoodsLaw, EventGoodsLaw);
		NGUIExtensions.SetEventOnClick (m_btnPaymentLaw, EventPaymentLaw);
		NGUIExtensions.SetEventOnClick (m_btnStuffShop, EventStuffShop);
        GlobalUtils.SetUISound(gameObject);
        NGUIExtensions.SoundCancel(m_btnBack);
	}

	#endregion

	#region Override

    public override IEnumerator OnLoading()
	{
		m_labelGoodsLaw.text = SystemString.Get("word_goods_law");
		m_labelPaymentLaw.text = SystemString.Get("word_bill_payment_law");

		// 한정 상품 정보를 얻는다.
        yield return MonoSingleton<APIRequest>.Instance.coSpecialShopGetShopListObjects();
        
        // 서버에서 받아온 스페셜 샵 리스트
        listMenuRow.Clear();
        // Rows are copied into this list, so the tab list keeps its own order after sorting.
        listMenuRow.AddRange(MonoSingleton<ShopDataProcess>.Instance.getOpenDateList());
		
        // 스페셜 상점 리스트 탭 정렬
        listMenuRow.Sort ((master_special_shopRow x, master_special_shopRow y)=>
		                  y.order_num.CompareTo(x.order_num));

		// 초기 화면 선책 메뉴 설정
		if(MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend!=null)
		{
			// Another screen can preselect a tab through objMenuSend; the cast assumes it holds a
			// VipShopMenu.
			m_eMenu = (VipShopMenu)MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend;
		}
		else
		{
			// With no preselected tab, the first row after sorting is used, so an empty list
			// throws here.
			m_eMenu = GD.VipShopType.toEnum(listMenuRow[0].shop_type);
		}

		// Cleared after reading so the next entry to this screen falls back to the first tab.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = null;
        
		// 화면 초기화 한다.
		yield return coRefreshScreen(GetMenuShopID(m_eMenu), m_eMenu, GetMenuIndex(m_eMenu));
	}

    /// <summary>
    /// 메뉴 타입에 해당하는 상점ID
    /// </summary>
    /// <param name="shopType">상점 구분</param>
    /// <returns>상점ID</returns>
    int GetMenuShopID(VipShopMenu shopType)
    {
        for (int i = 0; i < listMenuRow.Count; ++i)
        {
            string type = listMenuRow[i].shop_type;

            // These string-to-enum pairs match GetVipShopMenuEnum and GetMenuIndex; a new shop
            // type has to be added to all three.
            if ((type == "platform_coin" && shopType == VipShopMenu.platform_coin) ||
                (type == "vip" && shopType == VipShopMenu.vip) ||
                (type == "special" && shopType == VipShopMenu.special))
                return listMenuRow[i].id;
        }

        // With no match, shop id 1 is returned.
        return 1;
    }

    /// <summary>
    /// 메뉴 타입에 해당하는 메뉴 순번
    /// </summary>
    /// <param name="shopType">상점 구분</param>
    /// <returns>메뉴 순번</returns>
    int GetMenuIndex(VipShopMenu shopType)
    {
        for (int i = 0; i < listMenuRow.Count; ++i)
        {
            string type = listMenuRow[i].shop_type;

            if ((type == "platform_coin" && shopType == VipShopMenu.platform_coin) ||
                (type == "vip" && shopType == VipShopMenu.vip) ||
                (type == "special" && shopType == VipShopMenu.special))
                return i;
        }

        // With no match, index 1 is returned, the same value as a real match at index 1.
        return 1;
    }

    public override void OnEnter()
    {
        Debug.Log("OnEnter By Vip Shop Screen.");
    }

    public override void OnExit()
    {
        Debug.Log("OnExit By Vip Shop Screen.");

        if (m_scrollView_Menu != null)
            m_scrollView_Menu.Destory();
    }

    /// <summary>
    /// 화면 갱신
    /// </summary>
    /// <param name="shopid">상점ID (-1이면 현재 메뉴의 상점)</param>
    public void RefreshScreen(int shopid = -1)
    {
        // -1 means the shop loaded last, or else the shop of the currently selected tab.
        if (shopid == -1)
            shopid = (m_nShopID != -1) ? m_nShopID : GetMenuShopID(m_eMenu);

        TransparentLoading.Process(true, coRefreshScreen(shopid, m_eMenu, GetMenuIndex(m_eMenu)));
    }

    #endregion

    /// <summary>
    /// 화면 갱신 루틴
    /// </summary>
    /// <returns>The refresh screen.</returns>
    /// <param name="shopid">Shopid.</param>
    /// <param name="menuType">Menu type.</param>
    /// <param name="menuCount">Menu count.</param>
    IEnumerator coRefreshScreen(int shopid, VipShopMenu menuType, int menuCount)
	{
        // 한정 상품 정보를 얻는다.
        m_nShopID = shopid;
        yield return MonoSingleton<APIRequest>.Instance.coSpecialShopGetShopObjects(shopid);

		// 뱃지를 초기화 한다.
		for(int i = 0; i < m_bIsBadge.Length; ++i)
		{
			// Badges are cleared first so that stale flags from the previous shop never show.
			m_bIsBadge[i] = false;
		}

		List<master_special_shop_item_packRow> listRow = new List<master_special_shop_item_packRow>();

		// Only the vip tab reads items straight from the master table; the other tabs use the
		// server's sorted list.
		if(menuType == VipShopMenu.vip)
		{
			// VIP Gem Shop은 부분 불러오기가 정상동작하지 않으므로 별도로 전체 불러오기 실행
			
			// 동일 상점 ID의 상품을 추가한다.
			foreach(KeyValuePair<int, master_special_shop_item_packRow> element in Singleton<TableManager>.Instance.special_shop_item_packList.Data)
			{
				if(element.Value.special_shop_id == shopid)
					listRow.Add(element.Value);
			}
		}
		else
		{
            List<SpecialShop_GetShopObjects.ShopData> listShopData = MonoSingleton<ShopDataProcess>.Instance.GetSortedSpecialShopItemList();

            for(int nLoop = 0; nLoop < listShopData.Count; ++nLoop)
			{
                // Entries whose id is 0 are skipped.
                if (listShopData[nLoop].id == 0)
                    continue;

				listRow.Add(Singleton<TableManager>.Instance.special_shop_item_packList.GetRow(listShopData[nLoop].id));
            }
		}

		// 각 섹션 갱신
		for(int i =0; i < m_listContent.Count; ++i)
		{
			UICont_SpecialShop cSpecialShop = (UICont_SpecialShop)m_listContent[i];

			// Only the section whose menu type matches is filled; every other section is disabled.
			if(cSpecialShop.m_eMenuType == menuType)
				m_listContent[i].setEnable(listRow);
			else
				m_listContent[i].setDisable();
		}

		// 뱃지여부 Update
        yield return MonoSingleton<ShopDataProcess>.Instance.coBadge_SpecialShopVipMenu(true);
		// This read comes after the coroutine above, because that coroutine updates the badge
		// state first.
		m_bIsBadge[(int)VipShopMenu.vip] = MonoSingleton<ShopDataProcess>.Instance.isBadgeMenu(VipShopMenu.vip);
		// The platform_coin slot is never set here, so it stays false after the reset above.
		m_bIsBadge[(int)VipShopMenu.special] = MonoSingleton<ShopDataProcess>.Instance.GetBadge_SpecialShopLimitedMenu(listMenuRow);		
		
		// 서브메뉴 갱신
		m_scrollView_Menu.Init("UI/Prefab/Scr_SpecialShopMenu", listMenuRow.Count, cbMenuUpdate, true);
		// false keeps the current scroll position, so the tab bar does not jump on refresh.
		m_scrollView_Menu.InitPosition(false); //포지션을 잡고있기 위해서 값을 false

        yield return null;
    }

    /// <summary>
    /// Callbacks the menu update.
    /// </summary>
    /// <param name="_go">_go.</param>
    /// <param name="_nIndex">_n index.</param>
    void cbMenuUpdate(GameObject _go, int _nIndex)
	{
		UIScr_SpecialShopMenu cMenuButton = _go.GetComponent<UIScr_SpecialShopMenu>();

		if(cMenuButton != null)
		{
			// Unknown shop_type strings map to platform_coin, so they read that tab's badge.
			var shopType = GetVipShopMenuEnum(listMenuRow[_nIndex].shop_type);
            
            cMenuButton.Set(listMenuRow[_nIndex], cbMenuSelect, m_bIsBadge[(int)shopType]);
            cMenuButton.setSelect (m_eMenu);
		}
	}

	/// <summary>
	/// Callbacks the menu select.
	/// </summary>
	/// <param name="data">Data.</param>
	void cbMenuSelect(master_special_shopRow data)
	{
        var newSelectShopType = GetVipShopMenuEnum(data.shop_type);
        
		// Tapping the tab that is already selected does not trigger a reload.
		if(m_eMenu == newSelectShopType && m_nShopID == data.id)
			return;

		Debug.Log("메뉴 선택 : " + data.shop_type);

		m_eMenu = newSelectShopType;
		
		// 스페셜 상점 표식
		if(m_eMenu == VipShopMenu.special)	//type이 special 이면 한정상점
		{
			// The key joins the user id and the shop id, and storing it marks this limited shop as
			// seen for the badge check.
			GlobalUtils.SetLocalData( SB.Str(MonoSingleton<AccountManager>.Instance.UserID,
				                                   "_badge_special_shop_", data.id),
				                       data.id.ToString());
		}

		// The tapped row's own id is passed, not a lookup by type, so the exact tapped shop is
		// loaded.
		TransparentLoading.Process(true, coRefreshScreen(data.id, m_eMenu, GetMenuIndex(m_eMenu)));
	}

		VipShopMenu GetVipShopMenuEnum( string shopType )
	{
		switch(shopType)
		{
			
			case "platform_coin":
				return VipShopMenu.platform_coin;
			case "vip":
				return VipShopMenu.vip;
			case "special":
				return VipShopMenu.special;
		}

		// Any unrecognised string falls back to platform_coin.
		return VipShopMenu.platform_coin;
	}

	#region Event

	/// <summary>
	/// Events the goods law.
	/// </summary>
	/// <param name="_go">_go.</param>
    void EventGoodsLaw(GameObject _go)
	{
		GLink.sharedInstance().executeArticle(102);
	}

	/// <summary>
	/// Events the payment law.
	/// </summary>
	/// <param name="_go">_go.</param>
    void EventPaymentLaw(GameObject _go)
	{
		GLink.sharedInstance().executeArticle(103);
	}

	/// <summary>
	/// Events the stuff shop.
	/// </summary>
	/// <param name="_go">_go.</param>
    void EventStuffShop(GameObject _go)
	{
		// Tells the shop screen to open on its normal tab.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = ShopType.normal;
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Shop, null);
	}

	/// <summary>
	/// Events the back.
	/// </summary>
	/// <param name="_go">_go.</param>
    void EventBack(GameObject _go)
	{
        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(true);
	}
	
	#endregion
}
