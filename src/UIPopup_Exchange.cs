/*
 * Shows a popup that sells gold or action points. Set is a coroutine: it hides the root, sets the
 * title from the exchange type, and requests purchase info from the server. In the callback it
 * stores the response in m_Data. If the purchase limit is already reached it shows a message and
 * closes. Otherwise it shows the gold or AP panel and fills its labels. EventOk sends the add
 * request for the amount in m_Data, so it only works after Set's callback has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UIPopup_Exchange : UIPopup
{



	/// <summary>
	/// Index 0 is the gold panel and index 1 the AP panel. The callback in Set turns exactly one of
	/// them on.
	/// </summary>
	[SerializeField]GameObject[] m_goType;

	[SerializeField]UILabel m_labelTitle;

	[SerializeField]UILabel m_labelRemainCount;
	[SerializeField]UILabel m_labelDescGold;
	[SerializeField]UILabel m_labelDescAP;
	[SerializeField]UILabel m_labelAP_Lack;
	/// <summary>
	/// Index 0 is filled in gold mode and index 1 in AP mode.
	/// </summary>
	[SerializeField]UILabel[] m_labelDesc;
	/// <summary>
	/// Both modes use this label and m_labelGold as a before/after pair: current gold or AP, then
	/// that value plus add_num.
	/// </summary>
	[SerializeField]UILabel m_labelCash;
	[SerializeField]UILabel m_labelGold;

	[SerializeField]UIButton m_btnClose;

	[SerializeField]UIButton m_btnCancel;
	[SerializeField]UILabel m_labelCancel;
	[SerializeField]UIButton m_btnOk;
	[SerializeField]UILabel m_labelOk;

	[SerializeField]public GameObject m_goRoot;


	// ローカル用ステータス.
	ExchangeType m_eType;
	/// <summary>
	/// Holds the server response. It is null from the start of Set until the request callback runs,
	/// and setExchangeGold, setExchangeAP and EventOk all read it.
	/// </summary>
	Player_GetPurchaseInfo.Data m_Data;



	// Use this for initialization
	void Awake () 
	{
		// Cancel and the close button both go to EventClose, which closes without buying.
		m_btnClose.SetEventOnClick( EventClose );
		m_btnCancel.SetEventOnClick( EventClose );
		m_btnOk.SetEventOnClick( EventOk );
		GlobalUtils.SetUISound(gameObject);

		m_btnCancel.SoundCancel();
		m_btnClose.SoundCancel();
	}


	public IEnumerator Set( ExchangeType _eType )
	{
		// The root stays hidden until the response arrives, so an earlier use's content is not
		// shown. m_Data is cleared for the same reason.
		m_goRoot.SetActive( false );
		m_Data = null;

		m_labelCancel.text = SystemString.Get( "word_cancel" );
		m_labelOk.text = SystemString.Get( "word_ok" );

		m_eType = _eType;
		// AP_Lack shares the AP title. Any other type leaves the title unchanged.
		switch( m_eType )
		{
		case ExchangeType.Gold:
			m_labelTitle.text = SystemString.Get( "word_buy_gold" );
			break;
		case ExchangeType.AP:
		case ExchangeType.AP_Lack:
			m_labelTitle.text = SystemString.Get( "word_buy_ap" );
			break;
		}

		// The type parameter is "gold" for Gold, "ap" for AP and AP_Lack, and an empty string for
		// any other type.
		yield return MonoSingleton<APIRequest>.Instance.RequestAsync<Player_GetPurchaseInfo>(
		"player/getPurchaseInfo",
		new object[]{ "type", m_eType != ExchangeType.Gold ? (m_eType == ExchangeType.AP || m_eType == ExchangeType.AP_Lack) ? "ap" : string.Empty : "gold" },
		(x) =>
		{
			m_goRoot.SetActive( true );
			m_Data = x.data;
			// Example: added_count 3 with max_add_count 3 shows the limit message and closes,
			// while 2 of 3 shows the purchase panel.
			if( m_Data.max_add_count <= m_Data.added_count )
			{
				switch( m_eType )
				{
				case ExchangeType.Gold:
					UIPopupManager.Instance.ShowMsgBox( SystemString.Get( "msg_limit_recovery_gold" ) );
					break;
				case ExchangeType.AP:
				case ExchangeType.AP_Lack:
					UIPopupManager.Instance.ShowMsgBox( SystemString.Get( "msg_limit_recovery_ap" ) );
					break;
				}
				ClosePopup();
			}
			else
			{
				switch( m_eType )
				{
				case ExchangeType.Gold:
					m_goType[0].SetActive( true );
					m_goType[1].SetActive( false );
					setExchangeGold();
					break;
				case ExchangeType.AP:
				case ExchangeType.AP_Lack:
					m_goType[0].SetActive( false );
					m_goType[1].SetActive( true );
					setExchangeAP();
					break;
				}
			}
		} );
	}


	void setExchangeGold()
	{
		m_labelDescGold.text = SB.FormatStr( SystemString.Get( "msg_cash_consumption" ), SB.NumberStr( m_Data.use_num) );
		m_labelDesc[0].text = SB.FormatStr( SystemString.Get( "msg_buy_gold" ), SB.NumberStr( m_Data.add_num ) );
		m_labelCash.text = MonoSingleton<AccountManager>.Instance.MyPageData.game_coin_1.ToString();
		// The result is computed from game_coin_1 before buying; for example, 1000 plus add_num
		// 500 shows "1500".
		m_labelGold.text = (MonoSingleton<AccountManager>.Instance.MyPageData.game_coin_1 + m_Data.add_num).ToString();
		m_labelRemainCount.text = SB.FormatStr( SystemString.Get( "msg_buy_remain_count" ), m_Data.added_count, m_Data.max_add_count );

	}

	void setExchangeAP()
	{
		// The shortage line is cleared for plain AP because the label may still hold text from an
		// earlier Set.
		if( m_eType == ExchangeType.AP_Lack )
		{
			m_labelAP_Lack.text = SystemString.Get( "msg_ap_lack" );
		}
		else
		{
			m_labelAP_Lack.text = string.Empty;
		}

		m_labelDescAP.text = SB.FormatStr( SystemString.Get( "msg_cash_consumption" ), SB.NumberStr( m_Data.use_num) );
		// Unlike the gold text, the AP amount text gets a leading "+".
		m_labelDesc[1].text = SB.Str( "+", SB.FormatStr( SystemString.Get( "msg_buy_ap" ), SB.NumberStr( m_Data.add_num ) ) );
		m_labelCash.text = SB.NumberStr( MonoSingleton<AccountManager>.Instance.MyPageData.action_point_now );
		// Example: 20 current AP plus add_num 10 shows "30".
		m_labelGold.text = SB.NumberStr( MonoSingleton<AccountManager>.Instance.MyPageData.action_point_now + m_Data.add_num);
		m_labelRemainCount.text = SB.FormatStr( SystemString.Get( "msg_buy_remain_count" ), m_Data.added_count, m_Data.max_add_count );

	}


	void EventClose( GameObject _go )
	{
		ClosePopup();
	}

	void EventOk( GameObject _go )
	{
		switch( m_eType )
		{
		case ExchangeType.Gold:
			TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coPlayerAddGameCoin( m_Data.add_num ) );
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play("get_gold", 0f);
			break;
		case ExchangeType.AP:
		case ExchangeType.AP_Lack:
			TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coPlayerAddActionPoint( m_Data.add_num ) );
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play("get_item", 0f);
			break;
		}

		// The popup closes right after the request is handed to TransparentLoading.Process; its
		// result is not awaited here.
		ClosePopup();
	}
}
