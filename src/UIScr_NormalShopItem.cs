/*
 * Shows one product in a shop list: a pooled item icon and name, a price shown in red when the
 * player lacks the token, a price icon loaded asynchronously, and a sold-out marker. Both the
 * background sprite and the item icon report the row's data and list index through the same
 * callback. Both icons are taken together and returned together to the pool.
 */
using UnityEngine;

public class UIScr_NormalShopItem : UIRecycleScrollItem
{
	public GameObject goSoldOut;
	public GameObject goNew;
	public GameObject goDiscount60;

	public Transform tsmItemIcon;
	GameObject goItemIcon;
	ItemIcon itemIcon;

	public Transform tsmPriceItemIcon;
	GameObject goPriceItemIcon;
	ItemIcon priceItemIcon;

	public UILabel labelItemName;
	public UILabel labelPrice;

	public UISprite sprSelect;

	System.Action<master_shop_itemRow, int> callback;
	master_shop_itemRow Data;
	int array_index;

	void Awake()
	{
		sprSelect.SetEventOnClick(EventSelect);
		GlobalUtils.SetUISound( gameObject );
	}

	public void ReleaseItem()
	{
	}

	public void Set(int shop_id, master_shop_itemRow data, bool soldout, int index, System.Action<master_shop_itemRow, int> cb)
	{
		Data = data;
		array_index = index;

		// The two icons are only ever taken together, so checking the item icon covers the price
		// icon as well.
		if (goItemIcon != null)
		{
			OnReleaseUIResources();
		}

		if (Data == null)
		{
			// With null data, the labels, sold-out marker and callback keep their values from the
			// previous Set.
			return;
		}
		else
		{
			master_itemRow itemdata = Singleton<TableManager>.Instance.itemList.GetRow(Data.item_id);
			// If the item has no master row, no icons are taken and the name label keeps its old
			// text.
			if (itemdata != null)
			{
				labelItemName.text = itemdata.name;

				goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmItemIcon);
				itemIcon = goItemIcon.GetComponent<ItemIcon>();
				itemIcon.SetReward(Data.item_id, Data.item_count, cbSelect);
				itemIcon.SetLongTabCallback(Singleton<GlobalUtils>.Instance.cbTabItemDetail);

				bool isNotEnough = MonoSingletonDontDestroyed<GD>.Instance.NotEnoughToken(data.selling_token_item_id, data.selling_token_count);
				// The "[ff0000]…[-]" pair is NGUI colour markup that draws the price in red.
				labelPrice.text = isNotEnough ? SB.Str("[ff0000]", SB.NumberStr(Data.selling_token_count), "[-]") : SB.NumberStr(Data.selling_token_count);

				goPriceItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmPriceItemIcon);
				priceItemIcon = goPriceItemIcon.GetComponent<ItemIcon>();
				// The load runs as a coroutine on this row, and its completion callback hides the
				// count and frame on the price icon.
				StartCoroutine(priceItemIcon.SetAsync(Data.selling_token_item_id, null, true,
					() =>
					{
						priceItemIcon.SetActiveCount(false);
						priceItemIcon.SetActiveFrame(false);
					}
				));
			}
		}
		goSoldOut.SetActive(soldout == true);
		callback = cb;
	}

	public override void OnReleaseUIResources()
	{
		if(goPriceItemIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goPriceItemIcon, false);
			goPriceItemIcon = null;
			priceItemIcon = null;
		}
		if (goItemIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goItemIcon, false);
			goItemIcon = null;
			itemIcon = null;
		}
	}

	void cbSelect(int _nTmp)
	{
		if (callback != null)
		{
			// Sends the data (null if Set got null) and the index stored in Set.
			callback(Data != null ? Data : null, array_index);
		}
	}

	void EventSelect(GameObject go)
	{
		if (callback != null)
			callback(Data != null ? Data : null, array_index);
	}

}
