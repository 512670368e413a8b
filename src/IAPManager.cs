using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// In-app purchase of the special shop's real-money packs through the platform store. Initialize
/// registers every pack's store product once the player is logged in; BuyConsumable starts the
/// store purchase of one pack. Only a purchase the store reports as paid goes further: its receipt
/// is sent to the game server (purchase/googleComplete), which grants the pack, and the shop
/// screen is then refreshed. A cancelled or failed purchase grants nothing.
/// </summary>
public class IAPManager : MonoSingletonDontDestroyed<IAPManager>
{
	private bool m_bInitialized;

	public void Initialize()
	{
		List<string> productIds = new List<string>();
		foreach( KeyValuePair<int, master_special_shop_item_packRow> pair in Singleton<TableManager>.Instance.special_shop_item_packList.Data )
		{
			if( pair.Value.google_play_product_id.Length > 0 )
			{
				productIds.Add( pair.Value.google_play_product_id );
			}
		}

		PlatformStore.Initialize( productIds );
		m_bInitialized = true;
	}

	public void BuyConsumable( master_special_shop_item_packRow _cData )
	{
		if( false == m_bInitialized )
		{
			Debug.Log( "IAP is not initialized." );
			return;
		}

		Debug.Log( "IAP buy : " + _cData.google_play_product_id );
		PlatformStore.Buy( _cData.google_play_product_id,
			delegate( string receipt ) {
				StartCoroutine( coPurchaseComplete( _cData, receipt ) );
			},
			delegate( string reason ) {
				Debug.Log( "IAP failed : " + _cData.google_play_product_id + " " + reason );
			} );
	}

	IEnumerator coPurchaseComplete( master_special_shop_item_packRow _cData, string receipt )
	{
		yield return MonoSingleton<APIRequest>.Instance.RequestAsync<Purchase_GoogleComplete>(
			"purchase/googleComplete",
			new object[]{ "special_shop_item_pack_id", _cData.id, "receipt", receipt },
			(x) =>
			{
				UIPopupManager.Instance.ShowMsgBox( SystemString.Get( "word_buy_complete" ) );

				VipShopScreen screen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<VipShopScreen>();
				if( null != screen )
				{
					screen.RefreshScreen();
				}
			} );
	}
}
