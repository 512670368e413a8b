/*
 * Shows the player's VIP rank, coin progress toward the next rank, and a browsable list of
 * per-rank privileges with a special-set banner and item icons. OnLoading reloads the VIP banner
 * data and then runs coRefreshScreen. That coroutine reads the current rank, compares total paid
 * cash with the vip table thresholds and picks the rank whose privileges to show. setPrivilege
 * rebuilds the scroll list, banner texture, set cost and up to five reward icons for
 * m_nCurPrivilegeIdx; the left and right banner buttons step that index and call it again. The buy
 * and shop buttons both open the VIP shop, each with a different menu selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VipScreen : ScreenBase
{
    [SerializeField]
    private UILabel[] m_labelNeedTitle;         // 필요캐쉬 설명

	[SerializeField]
	private UILabel m_labelTalkMsg;             // 메세지

    [SerializeField]
    private UILabel m_labelMyGrade;             // 내 단계

    [SerializeField]
    private UILabel[] m_labelNextGrade;         // 다음 단계

    [SerializeField]
    private UILabel m_labelNeedCoin;            // 필요코인
    [SerializeField]
    private UISlider m_sliderNeedCoin;          // 필요코인

    [SerializeField]
    private UIButton m_btnBuy;                  // 구매

    [SerializeField]
    private UILabel m_labelBuyTxt;              // 구매 에 대한 텍스트

    [SerializeField]
    private UIButton m_btnToShop;

    [SerializeField]
    private UILabel m_labelToShopTxt;

	[SerializeField]
	private UIButton m_btnBack;

    /// <summary>
    /// Rank and paid coin, both captured from MyPageData in Awake.
    /// </summary>
    private int m_nPrevBuyVip;                  // 이전에 구매했던 VIP
    private long m_nPrevBuyCoin;                // 이전 구매시 유저의 자산.

    // Banner_SpecialSet
    [SerializeField]
    private UITexture m_banner_SpecialSet;

    [SerializeField]
    private UIButton m_btnBanner_Left;

    [SerializeField]
    private UIButton m_btnBanner_Right;

    [SerializeField]
    private UILabel m_labelNextVipLv;

    [SerializeField]
    private UILabel m_labelVipSetCost;
	[SerializeField]
	private UIRecycleScrollView scrollview;

    [SerializeField]
    private UILabel m_labelNeedCash;		

    [SerializeField]
    private UILabel m_labelIntroVipRank;		

    [SerializeField]
    private Transform[] tsmItemIcon;
    /// <summary>
    /// Five pooled icon slots parented to the matching tsmItemIcon entries; setPrivilege returns
    /// and refills them.
    /// </summary>
    private GameObject[] goItemIcon;
    private RewardIcon[] itemIcon;

    /// <summary>
    /// VIP rank whose privileges are shown: the next rank, or the current rank when the player is
    /// at the top.
    /// </summary>
    private int m_nCurPrivilegeIdx;
    /// <summary>
    /// Privilege rows for that rank, taken from the table dictionary, with a synthetic id-0 row
    /// inserted at the front for the special set.
    /// </summary>
    private List<master_vip_privilegeRow> currentPrivilege;


    void Awake()
	{
		m_btnBuy.SetEventOnClick(EventBuy);
		m_btnToShop.SetEventOnClick(EventToShop);
        m_btnBack.SetEventOnClick(EventBack);

        m_btnBanner_Left.SetEventOnClick(EventPrevBanner);
        m_btnBanner_Right.SetEventOnClick(EventNextBanner);

		m_nPrevBuyVip = MonoSingleton<AccountManager>.Instance.MyPageData.vip;
        m_nPrevBuyCoin = MonoSingleton<AccountManager>.Instance.MyPageData.paid_pf_coin_1;

        goItemIcon = new GameObject[5];
        itemIcon = new RewardIcon[5];

        GlobalUtils.SetUISound(this.gameObject);
        m_btnBack.SoundCancel() ;
	}

    public override IEnumerator OnLoading()
    {
        var postype = global::BannerPositionType.vipSpecialSet;
        yield return StartCoroutine(MonoSingletonDontDestroyed<BannerDataProcess>.Instance.coBannerReload(postype));

        yield return coRefreshScreen();
    }

    public override void OnEnter()
    {
        Debug.Log("OnEnter By VipScreen.");

        m_labelNeedTitle[0].text = SystemString.Get("word_next");
        m_labelNeedTitle[1].text = SystemString.Get("word_upon_purchase");
        m_labelNeedTitle[2].text = SystemString.Get("word_become");
        m_labelTalkMsg.text = SystemString.Get("msg_vip_buy");
        m_labelBuyTxt.text = SystemString.Get("word_paid_pf_coin_buy");
        m_labelToShopTxt.text = SystemString.Get("word_to_shop");        
    }

    public override void OnExit()
    {
        Debug.Log("OnExit By VipScreen.");

        if (scrollview != null)
        {
            scrollview.Destory();
        }
    }

	public void RefreshScreen()
	{
		TransparentLoading.Process(true, coRefreshScreen());
	}

    IEnumerator coRefreshScreen()
	{
		string strValue = null;

		int nCurVip = MonoSingleton<AccountManager>.Instance.MyPageData.vip;
		// A null next row means the player is already at the top rank.
		master_vipRow cNextVip = Singleton<TableManager>.Instance.vipList.GetRow(nCurVip + 1);
		master_vipRow cCurVip = Singleton<TableManager>.Instance.vipList.GetRow(nCurVip);

        strValue = string.Format("VIP{0}", nCurVip);
        m_labelMyGrade.text = strValue;

        if (cNextVip == null)
        {
            strValue = string.Format("VIP{0}",  nCurVip);
            m_labelNextGrade[0].text = strValue;
            m_labelNeedCoin.text = "0";
            // At the top rank the slider is given 0 of 100, so it shows empty.
            setNeedCoinSlider(0, 100);

            // VIP 등급 활성화 정보는 최대치일 경우 현재 치로 Set
            m_nCurPrivilegeIdx = nCurVip;
        }
        else
        {
            strValue = string.Format("VIP{0}", cNextVip.id);
            m_labelNextGrade[0].text = strValue;

            // Coins still needed are the next threshold minus total paid; for example, a threshold
            // of 5000 with 3200 paid shows 1800.
            long need = cNextVip.total_pf_coin_1 - MonoSingleton<AccountManager>.Instance.Cash_TotalPaid;
            m_labelNeedCoin.text = need.ToString();

            // Above rank 0 the slider measures progress within the current band. With a current
            // threshold of 1000, a next threshold of 5000 and 3200 paid, it shows 2200/4000 =
            // 0.55. At rank 0 it shows paid over the next threshold.
            if (nCurVip > 0)
            {
                long max = cNextVip.total_pf_coin_1 - cCurVip.total_pf_coin_1;
                need = (int)MonoSingleton<AccountManager>.Instance.Cash_TotalPaid - cCurVip.total_pf_coin_1;
                setNeedCoinSlider(need, max);
            }
            else
            {
                setNeedCoinSlider(MonoSingleton<AccountManager>.Instance.Cash_TotalPaid, cNextVip.total_pf_coin_1);
            }

            m_nCurPrivilegeIdx = cNextVip.id;
        }
        setPrivilege();
		yield return null;
    }

    private void setPrivilege()
    {
        // 혜택 리스트 갱신
        string strValue = string.Format("VIP{0}", m_nCurPrivilegeIdx);
        m_labelNextGrade[1].text = strValue;
        m_labelNextVipLv.text = strValue;

        // The Insert below changes the list stored in the table dictionary. So the synthetic row
        // is removed from the previously shown list before another lookup; otherwise revisiting a
        // rank would add a second one.
        if (currentPrivilege != null && currentPrivilege[0].id == 0)
            currentPrivilege.RemoveAt(0);

        // If the rank has no privilege rows, the scroll view is not reinitialised and keeps its
        // previous contents.
        if (Singleton<TableManager>.Instance.vipPrivilegeDictionary.TryGetValue(m_nCurPrivilegeIdx, out currentPrivilege) && currentPrivilege.Count > 0)
        {
            master_vip_privilegeRow specialsetProduct = new master_vip_privilegeRow();
            specialsetProduct.id = 0;
            specialsetProduct.vip_id = currentPrivilege[0].vip_id;
            specialsetProduct.vip_privilege_group_id = 0;
            specialsetProduct.privilege_times = 0;
            specialsetProduct.release_mission_id = 0;
            specialsetProduct.description = SystemString.Get("word_buy_special_set_available");

            currentPrivilege.Insert(0, specialsetProduct);

            // Each visible cell is filled by EventListUpdate, which indexes into currentPrivilege.
            scrollview.Init("UI/Prefab/Scr_VipBanner", currentPrivilege.Count, EventListUpdate, true);
            scrollview.InitPosition(false);
        }
        
        master_vipRow row = Singleton<TableManager>.Instance.vipList.GetRow(m_nCurPrivilegeIdx);
        if (row != null)
        {
            m_labelNeedCash.text = SB.Str(row.total_pf_coin_1);
            strValue = string.Format("VIP{0}", m_nCurPrivilegeIdx);
            m_labelIntroVipRank.text = strValue;
        }

        // 3. 이미지를 가져 오는 기능.
        m_banner_SpecialSet.mainTexture = null;

        StartCoroutine(MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<Texture>( row.banner_img,
        (y) => 
        {
            m_banner_SpecialSet.mainTexture = y;
        }));

        // Returns the previous icons to the pool before rebuilding.
        for (int i=0;i<goItemIcon.Length; ++i)
        {
            if (goItemIcon[i] != null)
            {
                MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", goItemIcon[i], false);
                goItemIcon[i] = null;
            }
                

        }

        int nPackID = 0;
        int sellCnt = 0;

        // Takes the first special-shop pack whose buyable_vip_id equals the shown rank. With no
        // match, the cost shows 0 and no icons are built.
        foreach ( var item in Singleton<TableManager>.Instance.special_shop_item_packList.Data )
        {
            if(m_nCurPrivilegeIdx == item.Value.buyable_vip_id)
            {
                nPackID = item.Value.id;
                sellCnt = item.Value.selling_token_count;
                break;
            }
        }

        // The cost is wrapped in colour markup: [ffd905] opens the colour and [-] closes it.
        m_labelVipSetCost.text = SB.Str("[ffd905]", sellCnt, "[-]");

        if (nPackID>0)
        {
            int i = 0;
            // Fills slots in table order with the pack's items and stops after five. i advances on
            // every match, so an item whose row lookup fails still takes a slot, but SetItem is
            // not called on it.
            foreach (var item in Singleton<TableManager>.Instance.special_shop_itemList.Data)
            {
                if (i >= goItemIcon.Length)
                    break;
               
                if( item.Value.special_shop_item_pack_id == nPackID )
                {
                    goItemIcon[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", tsmItemIcon[i]);
                    itemIcon[i] = goItemIcon[i].GetComponent<RewardIcon>();

                    var itemRow = Singleton<TableManager>.Instance.itemList.GetRow(item.Value.item_id);
                    if (itemRow != null)
                    {
                        itemIcon[i].SetItem(item.Value.item_id, item.Value.item_count, Singleton<GlobalUtils>.Instance.cbTabItemDetail, false);
                    }
                    i++;
                }
                
            }
        }
    }

    /// <summary>
    /// Sets the slider to cur/max; a max of 0 gives 0 instead of dividing by zero.
    /// </summary>
    private void setNeedCoinSlider( float _fCur, float _fMax)
    {
        if (_fMax == 0)
        {
            m_sliderNeedCoin.value = 0;
            return;
        }

        float fTemp = _fCur / _fMax;
        m_sliderNeedCoin.value = fTemp;
    }

	void EventBuy(GameObject _go)
	{
        // objMenuSend selects the VIP shop menu: platform coin here, and vip from EventToShop.
        MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = VipShopMenu.platform_coin;
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop, null);
    }

    void EventHelp(GameObject _go)
    {
        UIPopup_VipHelp scr = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_VipHelp>(PopupType.VipHelp, true, false);
		if (scr != null)
		{
			scr.Set();
		}
    }

    void EventToShop(GameObject _go)
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = VipShopMenu.vip;
        MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.VipShop, null);
    }
	
	void EventBack(GameObject _go)
	{
        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(true);
    }

    void OnTextureLoadFinish(string url)
    {
        m_banner_SpecialSet.mainTexture = MonoSingletonDontDestroyed<BannerDataProcess>.Instance.GetTexture(url);
    }

	void EventListUpdate(GameObject go, int index)
	{
		UIScr_VipBanner scr = go.GetComponent<UIScr_VipBanner>();
		if (scr != null)
		{
			scr.Set(currentPrivilege[index]);
		}
	}

    // 이전 배너 가져 오기
    void EventPrevBanner(GameObject _go)
    {
        // Stops at index 1, since stepping to 0 or below returns early.
        int nNextIdx = m_nCurPrivilegeIdx - 1;
        if (nNextIdx <= 0)
            return;
        m_nCurPrivilegeIdx -= 1;        

        // 배너 정보 SetLoad
        setPrivilege();
    }

    // 다음 배너 가져 오기
    void EventNextBanner(GameObject _go)
    {        
        int nNextIdx = m_nCurPrivilegeIdx + 1;
        // The upper bound is the number of entries in vipPrivilegeDictionary; ten entries allow at
        // most index 10.
        if (nNextIdx > Singleton<TableManager>.Instance.vipPrivilegeDictionary.Count)
            return;
        m_nCurPrivilegeIdx += 1;        

        // 배너 정보 SetLoad
        setPrivilege();
    }

}
