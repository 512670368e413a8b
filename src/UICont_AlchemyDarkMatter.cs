/*
 * Shows the dark matter alchemy event: its period, the bonus rolls left, whether the player holds
 * the one dark matter coin and 10 paid stones a flask needs, and which of the three flasks are
 * already opened. setEnable fills the fixed captions and then runs coRefreshContent.
 * coRefreshContent reads the AlchemyDataProcess data into m_cData and redraws everything from it.
 * A flask click goes through setPlay_Flask, which checks the coin and then the stone balance, and
 * either opens a shortage popup or sends the open request for that flask.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UICont_AlchemyDarkMatter : UIContent
{
	#region UI Variable
	[SerializeField]
	private UILabel m_labelPeriod;

	[SerializeField]
	private UILabel m_labelTip;

	[SerializeField]
	private UILabel m_labelTip02;

	[SerializeField]
	private UILabel m_labelRemain;

	[SerializeField]
	private UIButton m_btnGetDarkmatter;
	[SerializeField]
	private UILabel m_labelGetDarkmatter;

	[SerializeField]
	private UIButton m_btnBuyStone;
	[SerializeField]
	private UILabel m_labelBuyStone;

	[SerializeField]
	private UILabel m_labelTip03;

	[SerializeField]
	private UILabel m_labelNeed;

	[SerializeField]
	private UILabel m_labelDarkMatterCnt;

	[SerializeField]
	private UILabel m_labelStoneCnt;

	[SerializeField]
	private UIStateToggle[] m_toggleFlask;

	[SerializeField]
	private UILabel[] m_labelFlaskResult;

	[SerializeField]
	private UILabel m_labelFlaskTip;
	#endregion

	#region Data Variable
	// Data

	// Function
	private DarkMatterTop m_cData;

	#endregion

	#region Behavior Function
	void Awake()
	{
		m_btnBuyStone.SetEventOnClick( EventBuyStone );
		m_btnGetDarkmatter.SetEventOnClick( EventBuyDarkmatter );

		// The array needs at least three entries, or Awake throws IndexOutOfRangeException.
		// setFlaskUI matches slots 0, 1 and 2 to pot_1, pot_2 and pot_3, while their click
		// handlers pass 1, 2 and 3 to setPlay_Flask.
		m_toggleFlask[ 0 ].SetEventOnClick( EventFlask01 );
		m_toggleFlask[ 1 ].SetEventOnClick( EventFlask02 );
		m_toggleFlask[ 2 ].SetEventOnClick( EventFlask03 );

		GlobalUtils.SetUISound( gameObject );
	}
	#endregion

	#region Override Function
	public override void setEnable( object _obj = null )
	{
		base.setEnable( _obj );

		// caption
		m_labelTip.text = SystemString.Get( "msg_alchemy_get_stone_chance" );
		m_labelTip02.text = SystemString.Get( "msg_alchemy_buy_stone_accumulate_darkmatter" );
		m_labelTip03.text = SystemString.Get( "msg_alchemy_random_ten_chance" );

		m_labelGetDarkmatter.text = SystemString.Get( "word_alchemy_get_darkmatter" );
		m_labelBuyStone.text = SystemString.Get( "word_paid_pf_coin_buy" );
		m_labelNeed.text = SystemString.Get( "msg_alchemy_need_material" );
		m_labelFlaskTip.text = SystemString.Get( "msg_alchemy_flask_tab" );

		TransparentLoading.Process( true, coRefreshContent() );
	}

	public override void setDisable()
	{
		base.setDisable();
	}

	protected override IEnumerator coRefreshContent()
	{
		m_cData = MonoSingleton<AlchemyDataProcess>.Instance.getDarkMatterData();

		// DateTime.Parse follows the current culture and throws FormatException on a server string
		// it cannot read.
		DateTime startDate = DateTime.Parse( m_cData.started_at );
		DateTime finishDate = DateTime.Parse( m_cData.finished_at );

		// Month, day, hour and minute are zero-padded to two digits, so each side reads year/MM/dd
		// HH:mm.
		string strPeriod = string.Format( "{0}/{1}/{2} {3}:{4} ~ {5}/{6}/{7} {8}:{9}",
			startDate.Year,
			startDate.Month.ToString( "00" ),
			startDate.Day.ToString( "00" ),
			startDate.Hour.ToString( "00" ),
			startDate.Minute.ToString( "00" ),
			finishDate.Year,
			finishDate.Month.ToString( "00" ),
			finishDate.Day.ToString( "00" ),
			finishDate.Hour.ToString( "00" ),
			finishDate.Minute.ToString( "00" )
		);

		m_labelPeriod.text = SB.FormatStr( SystemString.Get( "msg_period" ), strPeriod );

		// Remaining count is 10 minus the rolls taken, clamped at zero: 3 taken shows 7, and 12
		// taken shows 0 rather than -2.
		int nCount = 10 - m_cData.got_dark_matter_count;

		if( nCount < 0 )
		{
			nCount = 0;
		}

		m_labelRemain.text = SB.FormatStr( SystemString.Get( "msg_remaining_number" ), nCount );

		// Both buttons start hidden, and the two checks below reveal at most one of them. With 0
		// coins and 20 stones only the get-dark-matter button shows. With 0 coins and 5 stones the
		// stone check runs second and swaps it for the buy-stone button. With 1 coin and 20 stones
		// neither button shows.
		m_btnGetDarkmatter.gameObject.SetActive( false );
		m_btnBuyStone.gameObject.SetActive( false );

		if( MonoSingleton<AlchemyDataProcess>.Instance.getDarkMatterCoin() >= 1 )
		{
			// The required amount is always 1; only the colour tag changes, white when the coin is
			// held and [ff6868] when it is not, closed by [-].
			m_labelDarkMatterCnt.text = "[ffffff]" + 1 + "[-]";
		}
		else
		{
			m_labelDarkMatterCnt.text = "[ff6868]" + 1 + "[-]";
			m_btnGetDarkmatter.gameObject.SetActive( true );
			m_btnBuyStone.gameObject.SetActive( false );
		}

		if( MonoSingleton<AccountManager>.Instance.Cash_All >= 10 )
		{
			m_labelStoneCnt.text = "[ffffff]" + 10 + "[-]";
		}
		else
		{
			m_labelStoneCnt.text = "[ff6868]" + 10 + "[-]";
			m_btnGetDarkmatter.gameObject.SetActive( false );
			m_btnBuyStone.gameObject.SetActive( true );
		}

		setFlaskUI( 0, m_cData.open_reward_list.pot_1 );
		setFlaskUI( 1, m_cData.open_reward_list.pot_2 );
		setFlaskUI( 2, m_cData.open_reward_list.pot_3 );

		yield return null;
	}
	#endregion

	#region Private Function
	/// <summary>
	/// _bisDisable true means the flask is already opened: its result label reads success, the
	/// toggle goes to Disable state and its BoxCollider is switched off so it takes no more clicks.
	/// False restores the Normal, clickable state and hides and empties the label.
	/// </summary>
	void setFlaskUI( int _nIndex, bool _bisDisable )
	{
		if( _bisDisable == false )
		{
			m_labelFlaskResult[ _nIndex ].gameObject.SetActive( false );
			m_labelFlaskResult[ _nIndex ].text = string.Empty;

			m_toggleFlask[ _nIndex ].SetToggleState( (int)UIStateToggleBtn.STATE.Normal );

			BoxCollider cColl = m_toggleFlask[ _nIndex ].GetComponent<BoxCollider>();
			cColl.enabled = true;
		}
		else
		{
			m_labelFlaskResult[ _nIndex ].gameObject.SetActive( true );
			m_labelFlaskResult[ _nIndex ].text = SystemString.Get( "word_success" );

			m_toggleFlask[ _nIndex ].SetToggleState( (int)UIStateToggleBtn.STATE.Disable );

			BoxCollider cColl = m_toggleFlask[ _nIndex ].GetComponent<BoxCollider>();
			cColl.enabled = false;
		}
	}
	#endregion

	#region Event Function
	void EventBuyStone( GameObject _go )
	{
		// Shortfall up to 10 stones: holding 4 gives 6. coRefreshContent only shows this button
		// when fewer than 10 are held, so the value is positive as of that refresh.
		long buyCount = 10 - MonoSingleton<AccountManager>.Instance.Cash_All;

		UIPopup_NotEnoughCash popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughCash>( PopupType.NotEnoughCash, true );
		if( null != popup )
		{
			popup.Set( buyCount, SystemString.Get( "label_get_darkmatter_button" ) );
		}
	}

	void EventBuyDarkmatter( GameObject _go )
	{
		UIPopup_NotEnoughDarkMatter popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughDarkMatter>( PopupType.NotEnoughDarkMatter, true );
		if( null != popup )
		{
			popup.Set();
		}
	}

	void EventHelp( GameObject _go )
	{
		GLink.sharedInstance().executeArticle( (int)GLink.BRIDGE_LINK_ARTICLE.ALCHEMY_DARK_MATTER );
	}

	/// <summary>
	/// The coin is checked before the stones, so a player short of both sees only the dark matter
	/// popup. The open request is sent with the 1-based flask number only when at least one coin
	/// and 10 stones are held.
	/// </summary>
	void setPlay_Flask( int _nIndex )
	{
		if( MonoSingleton<AlchemyDataProcess>.Instance.getDarkMatterCoin() <= 0 )
		{
			UIPopup_NotEnoughDarkMatter popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughDarkMatter>( PopupType.NotEnoughDarkMatter, true );
			if( null != popup )
			{
				popup.Set();
			}
		}
		else if( MonoSingleton<AccountManager>.Instance.Cash_All < 10 )
		{
			long buyCount = 10 - MonoSingleton<AccountManager>.Instance.Cash_All;
			UIPopup_NotEnoughCash cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughCash>( PopupType.NotEnoughCash, true );
			if( null != cPopup )
			{
				cPopup.Set( buyCount, string.Empty );
			}
		}
		else
		{
			TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coMagicStoneFundOpenDarkMatterBonus( _nIndex ) );
		}
	}

	void EventFlask01( GameObject _go )
	{
		setPlay_Flask( 1 );
	}

	void EventFlask02( GameObject _go )
	{
		setPlay_Flask( 2 );
	}

	void EventFlask03( GameObject _go )
	{
		setPlay_Flask( 3 );
	}
	#endregion
}
