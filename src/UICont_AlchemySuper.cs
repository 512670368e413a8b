/*
 * Shows the super alchemy event: its period, the attempts left, the guaranteed and upper reward
 * counts, and the coin cost of one attempt. coRefreshContent draws everything from
 * AlchemyDataProcess.getSuperData. EventAttempt reads the same data to choose between sending the
 * make request and opening a not-enough-cash popup, so both depend on the is_shortage flag carried
 * in that data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UICont_AlchemySuper : UIContent
{
	#region UI Variable
	[SerializeField]
	private UILabel m_labelPeriod;

	[SerializeField]
	private UILabel m_labelTip;

	[SerializeField]
	private UILabel m_labelRemain;
	[SerializeField]
	private UILabel m_labelRemainCnt;

	[SerializeField]
	private UIButton m_btnPayment;
	[SerializeField]
	private UILabel m_labelPayment;

	[SerializeField]
	private UILabel m_labelBigSuccess;

	[SerializeField]
	private UILabel m_labelMaxmimum;
	[SerializeField]
	private UILabel m_labelMaxMimumCnt;

	[SerializeField]
	private UILabel m_labelAcquisition;
	[SerializeField]
	private UILabel m_labelMinimumCnt;

	[SerializeField]
	private UILabel m_labelNeed;
	[SerializeField]
	private UILabel m_labelNeedCnt;

	[SerializeField]
	private UIButton m_btnSuperAttempt;
	[SerializeField]
	private UILabel m_labelSuperAttempt;
	#endregion

	#region Data Variable
	// Data

	// Function

	#endregion

	#region Behavior Function
	void Awake()
	{
		m_btnPayment.SetEventOnClick( EventPayment );
		m_btnSuperAttempt.SetEventOnClick( EventAttempt );

		GlobalUtils.SetUISound( gameObject );
	}
	#endregion

	#region Override Function
	public override void setEnable( object _obj = null )
	{
		base.setEnable( _obj );

		// caption
		m_labelTip.text = SystemString.Get( "msg_super_cash_acquisition" );
		m_labelRemain.text = SystemString.Get( "msg_remain_challenge_count" );
		m_labelPayment.text = SystemString.Get( "word_paid_pf_coin_buy" );

		// success
		m_labelBigSuccess.text = SystemString.Get( "msg_big_success" );
		m_labelMaxmimum.text = SystemString.Get( "word_maximum" );
		m_labelAcquisition.text = SystemString.Get( "msg_get_count" );
		m_labelNeed.text = SystemString.Get( "msg_need" );

		m_labelSuperAttempt.text = SystemString.Get( "msg_alchemy_super_attempt" );

		TransparentLoading.Process( true, coRefreshContent() );
	}

	public override void setDisable()
	{
		base.setDisable();
	}

	protected override IEnumerator coRefreshContent()
	{
		MSFundAlchemyTop cData = MonoSingleton<AlchemyDataProcess>.Instance.getSuperData();

		// DateTime.Parse follows the current culture and throws FormatException on a string it
		// cannot read.
		DateTime startDate = DateTime.Parse( cData.started_at );
		DateTime finishDate = DateTime.Parse( cData.finished_at );

		// This format puts a slash between day and hour, so each side reads year/MM/dd/HH:mm with
		// two-digit parts.
		string strPeriod = string.Format( "{0}/{1}/{2}/{3}:{4} ~ {5}/{6}/{7}/{8}:{9}",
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

		// 잔여 연마 횟수
		m_labelRemainCnt.text = SB.FormatStr( SystemString.Get( "msg_remain_count" ), cData.rest_make_count, 8 );

		// 연마 성공시
		m_labelMaxMimumCnt.text = SB.NumberStr( cData.upper_lower_count );
		// lower_count passes through NumberStr before it is placed in the msg_get_minimum
		// template.
		m_labelMinimumCnt.text = SB.FormatStr( SystemString.Get( "msg_get_minimum" ), SB.NumberStr( cData.lower_count ) );

		//	- 부족시
		if( cData.is_shortage == false )
		{
			m_labelNeedCnt.text = SB.NumberStr( cData.require_coin_count );
		}
		else
		{
			m_labelNeedCnt.text = SB.Str( "[ff6868]", SB.NumberStr( cData.require_coin_count ), "[-]" );
		}

		yield return null;
	}
	#endregion

	#region Private Function
	#endregion

	#region Event Function
	/// <summary>
	/// No balance is read here beyond is_shortage from the last fetched data. When short, the popup
	/// receives shortage_coin_count as the amount to buy.
	/// </summary>
	void EventAttempt( GameObject _go )
	{
		MSFundAlchemyTop cData = MonoSingleton<AlchemyDataProcess>.Instance.getSuperData();

		if( cData.is_shortage == false )
		{
			TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coMagicStoneFundAlchemyMake() );
		}
		else
		{
			UIPopup_NotEnoughCash popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughCash>( PopupType.NotEnoughCash, true );
			if( null != popup )
			{
				popup.Set( cData.shortage_coin_count, string.Empty );
			}
		}
	}

	void EventPayment( GameObject _go )
	{
		// Payment switches to the VIP shop screen rather than opening a popup.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set( ScreenState.VipShop );
	}

	void EventHelp( GameObject _go )
	{
		// Opens the super fund help article through GLink.
		GLink.sharedInstance().executeArticle( (int)GLink.BRIDGE_LINK_ARTICLE.ALCHEMY_SUPER_FUND );
	}

	void EventGetAll( GameObject _go )
	{
		MSFundAlchemyTop cData = MonoSingleton<AlchemyDataProcess>.Instance.getSuperData();

		for( int i = 0; i < cData.rest_make_count; ++i )
		{
			if( cData.is_shortage == true )
			{
				break;
			}
		}
	}
	#endregion
}
