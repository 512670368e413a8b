/*
 * Shows one shop tab with the shop's name, an icon state chosen from its type, and a toggle that
 * is on when its type matches the shop type currently selected. Tapping the tab passes its shop
 * data to the caller.
 */
using UnityEngine;

public class UIScr_NormalShopMenu : UIRecycleScrollItem
{
	public UIToggle toggle;
	public UIButton btnSelect;
	public UIStateToggle toggleIcon;

	public UILabel labelMenu;

	MasterShopType Data;
	System.Action<MasterShopType> callback;

	void Awake()
	{
		btnSelect.SetEventOnClick(EventSelect);
		GlobalUtils.SetUISound( gameObject );
	}

	public void Set(MasterShopType shopData, ShopType _eType, System.Action<MasterShopType> cb)
	{
		if(shopData == null)
		{
			// On null input the previous Data and callback stay in place.
			return;
		}

		Data = shopData;

		master_shopRow data = Singleton<TableManager>.Instance.shopList.GetRow(Data.id);
		if (data != null)
		{
			// 文章
			labelMenu.text = data.name;
			// アイコン種類
			toggleIcon.SetToggleState (GetIconIndex (Data.type));
		}
		else
		{
			labelMenu.text = SB.Str("Not found : ", Data.id);
		}

		// The icon index is cast back to ShopType for the comparison, so both event types match
		// the same selected value.
		if(_eType == (ShopType)GetIconIndex(Data.type))
		{
			toggle.value = true;
		}
		else
		{
			toggle.value = false;
		}

		callback = cb;
	}

	public override void OnReleaseUIResources()
	{
	}

	void EventSelect(GameObject go)
	{
		if (callback != null)
			callback(Data != null ? Data : null);
	}

	/// <summary>
	/// normal, colosseo, union and cave map to 0 to 3; event_a and event_b share 4, and any other
	/// type falls back to 0.
	/// </summary>
	int GetIconIndex(string type)
	{
		switch(GD.ShopType.toEnum(type))
		{
			case ShopType.normal:
			return 0;
			case ShopType.colosseo:
			return 1;
			case ShopType.union:
			return 2;
			case ShopType.cave:
			return 3;
			case ShopType.event_a:
			return 4;
			case ShopType.event_b:
			return 4;
			default:
			return 0;
        }
	}

}
