/*
 * Confirms buying one shop entry, either a regular shop item or a special item pack. It shows the
 * name, description, amount, the price colored by whether the player can pay, and the balance in
 * the matching currency. Each Set variant fills the view and records bNotEnough and tokenType,
 * which EventBuy reads to either proceed or name the missing currency. Regular items are bought
 * through the shop API coroutine with the shop type, entry index and scroll index. Special packs
 * go to the callback given with them. The regular item icon comes from the UI pool and is returned
 * on exit.
 */
using UnityEngine;

public class UIPopup_ShopDetailsBuy : UIPopup {

	public Transform		tsmItemIcon;
	GameObject				goItemIcon;
    ItemIcon                itemIcon;
    public UILabel			labelItemName;
	public UILabel			labelItemDesc;
	public UILabel			labelItem_HaveCount;
	public UILabel			labelItemBuyCount;
	public UILabel			labelHaveCashCount;
	public UILabel			labelBuyCashCount;
	public UILabel			labelItemWarning;
	public GameObject[]		goHaveCoinIco;
	public GameObject[]		goNeedCoinIco;
	public UIButton			btnBuy;
    public UIButton         btnCancel;
    public UIButton			btnClose;
    public GameObject       m_goHaveCountText;
    public GameObject       m_goHaveCoinRoot;
    public GameObject       m_goBoxIco;


    master_shop_itemRow Data;
    MasterShopType ShopType;
    master_special_shop_item_packRow m_cSpecialData;
    private System.Action<master_special_shop_item_packRow> m_cbItem;

    /// <summary>
    /// True when the price exceeds the player's balance. EventBuy refuses to buy while it is set.
    /// </summary>
    bool bNotEnough = false;
	/// <summary>
	/// Currency named in the shortage message: 0 game coin, 1 platform coin, 2 colosseo coin.
	/// </summary>
	int tokenType = 0;

    int array_index;
    int nScrollIndex;

    /// <summary>
    /// Index forwarded with the regular buy request. Set does not reset it, so it keeps its last
    /// value unless set again.
    /// </summary>
    public void setScrollPos(int _nIndex)
    {
        nScrollIndex = _nIndex;
    }
    void Start( )
	{
		btnClose.SetEventOnClick(EventClose);
        btnCancel.SetEventOnClick(EventClose);
        btnBuy.SetEventOnClick( EventBuy );

		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
	}

	public void Set(MasterShopType shopType , master_shop_itemRow data, int index)
	{
		Data = data;
        ShopType = shopType;
        array_index = index;
        // Clearing the callback makes EventBuy use the API request path for this entry.
        m_cbItem = null;

        master_itemRow itemRow = Singleton<TableManager>.Instance.itemList.GetRow(data.item_id);
		if (itemRow == null)
			return;

        m_goHaveCoinRoot.SetActive(true);
        m_goHaveCountText.SetActive(true);
        m_goBoxIco.SetActive(false);

        ReleaseItem();
		goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmItemIcon);
        itemIcon = goItemIcon.GetComponent<ItemIcon>();
        itemIcon.SetReward(data.item_id, data.item_count);
		
		bNotEnough = MonoSingletonDontDestroyed<GD>.Instance.NotEnoughToken(data.selling_token_item_id, data.selling_token_count);

        labelItemName.text = itemRow.name;
		labelItemDesc.text = itemRow.description;
		labelItemBuyCount.text = SB.FormatStr(SystemString.Get("word_count"), data.item_count);
		// Red when the player cannot pay, yellow otherwise.
		labelBuyCashCount.text = bNotEnough ? SB.Str("[ff0000]", Data.selling_token_count,"[-]") : SB.Str("[ffff00]", Data.selling_token_count, "[-]");
		labelItemWarning.SetActive(false);

		// All currency icons are hidden first so that only the one matching the price is turned
		// back on below.
		for (int i = 0; i < goHaveCoinIco.Length; ++i)
		{
			goHaveCoinIco[i].SetActive(false);
		}

		for (int i = 0; i < goNeedCoinIco.Length; ++i)
		{
			goNeedCoinIco[i].SetActive(false);
		}

		string coin_type = MonoSingleton<ItemDataProcess>.Instance.GetItemEffectType(data.selling_token_item_id);

		Item_EffectType itemEffect = GD.ItemEffectType.toEnum(coin_type);

        // Index 0, 1 and 2 of both icon arrays belong to platform, game and colosseo coins. Any
        // other currency shows a balance of 0 and no icon.
        if (itemEffect == Item_EffectType.platform_coin)
        {
            labelHaveCashCount.text = SB.Str(MonoSingleton<AccountManager>.Instance.Cash_All);
            goHaveCoinIco[0].SetActive(true);
            goNeedCoinIco[0].SetActive(true);
            tokenType = 1;
        }
        else if (itemEffect == Item_EffectType.game_coin)
        {
            labelHaveCashCount.text = SB.Str(MonoSingleton<AccountManager>.Instance.Gold);
            goHaveCoinIco[1].SetActive(true);
            goNeedCoinIco[1].SetActive(true);
            tokenType = 0;
        }
        else if (itemEffect == Item_EffectType.colosseo_coin)
        {
            labelHaveCashCount.text = SB.Str(MonoSingleton<AccountManager>.Instance.Colosseo_Coin);
            goHaveCoinIco[2].SetActive(true);
            goNeedCoinIco[2].SetActive(true);
            tokenType = 2;
        }
        else
        {
            labelHaveCashCount.text = "0";
            tokenType = 0;
        }

        ItemBase itembase = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(data.item_id);
		if (itembase != null)
		{
			labelItem_HaveCount.text = SB.Str(itembase.Count);
		}
		else
		{
			labelItem_HaveCount.text = "0";
		}
    }

    /// <summary>
    /// No item icon is taken for a pack. The box icon is shown instead and the held count is
    /// cleared.
    /// </summary>
    public void Set(master_special_shop_item_packRow _cData, System.Action<master_special_shop_item_packRow> _cb)
    {
        m_cSpecialData = _cData;
        m_cbItem = _cb;
        ReleaseItem();

        labelItemName.text = m_cSpecialData.name;
        labelItemDesc.text = m_cSpecialData.descirption;
        labelItemBuyCount.text = SB.FormatStr(SystemString.Get("word_count"), "1");

        labelBuyCashCount.text = bNotEnough ? SB.Str("[ff0000]", m_cSpecialData.selling_token_count, "[-]") : SB.Str("[ffff00]", m_cSpecialData.selling_token_count, "[-]");
        labelItemWarning.SetActive(false);

        for (int i = 0; i < goHaveCoinIco.Length; ++i)
        {
            goHaveCoinIco[i].SetActive(false);
        }

        for (int i = 0; i < goNeedCoinIco.Length; ++i)
        {
            goNeedCoinIco[i].SetActive(false);
        }

        m_goHaveCountText.SetActive(false);
        m_goBoxIco.SetActive(true);

        // Token id 0 shows only need icon 3, hides the balance and never blocks buying. Id 1
        // compares the platform coin total with the price. Other ids change neither bNotEnough nor
        // tokenType.
        switch(m_cSpecialData.selling_token_item_id)
        {
            case 0:
                m_goHaveCountText.SetActive(false);
                m_goHaveCoinRoot.SetActive(false);
                goNeedCoinIco[3].SetActive(true);
                bNotEnough = false;
                break;
            case 1:
                labelHaveCashCount.text = SB.Str(MonoSingleton<AccountManager>.Instance.Cash_All);
                m_goHaveCountText.SetActive(false);
                goHaveCoinIco[0].SetActive(true);
                goNeedCoinIco[0].SetActive(true);
                 m_goHaveCoinRoot.SetActive(true);
                bNotEnough = MonoSingleton<AccountManager>.Instance.Cash_All < m_cSpecialData.selling_token_count;
                tokenType = 1;
                break;
        }

        labelItem_HaveCount.text = string.Empty;
    }

    void EventClose( GameObject go )
	{
		ClosePopup();
	}

	public override void OnExit ()
	{
        ReleaseItem();
    }

    void ReleaseItem()
    {
        if (goItemIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goItemIcon);
            goItemIcon = null;
            itemIcon = null;
        }
    }
    
	void EventBuy( GameObject go )
	{
		// The popup closes only when buying goes ahead. A shortage shows a message and leaves it
		// open.
		if (!bNotEnough)
		{
            if (m_cbItem == null)
            {
                TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coShopBuyShopItem(ShopType.type, array_index, nScrollIndex));
            }
            else
            {
                m_cbItem(m_cSpecialData);
            }


            ClosePopup();
		}
		else
		{
			string szWord = string.Empty;
			// Unknown token types fall back to the game coin word.
			switch(tokenType)
			{
			case 0:
			default:
				szWord = SystemString.Get("word_gamecoin");
				break;
			case 1:
				szWord = SystemString.Get("word_p_coin");
				break;
			case 2:
				szWord = SystemString.Get("word_colosseo_coin");
				break;
			}
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox( SB.FormatStr(SystemString.Get("msg_not_enough_token"), szWord));
		}
	}
}
