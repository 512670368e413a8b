/*
 * Shows the level fund: whether it has been bought, its stone price, and a scrolling list of level
 * missions whose rewards can be claimed. coRefreshContent reads the fund data from
 * AlchemyDataProcess, sorts its mission list in place and sizes the recycle scroll view to it.
 * cbItemUpdate then binds each visible row by index and hands it cbItemGet. Claims from a row or
 * from the get-all button are joined into one comma-separated ID string and sent as one incentive
 * request. Buying passes VIP and balance checks before a confirm popup whose callback sends the
 * purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class UICont_AlchemyLevel : UIContent
{
	#region UI Variable
	[SerializeField]
	private UILabel m_labelCaption;

	[SerializeField]
	private UILabel m_labelVipMsg;

	[SerializeField]
	private UILabel m_labelNeedStone;

	[SerializeField]
	private UILabel m_labelNeedStoneCnt;

	[SerializeField]
	private GameObject[] m_goBuyTypeBtn;

	[SerializeField]
	private UIButton m_btnBuy;

	[SerializeField]
	private UILabel m_labelBuy;

	[SerializeField]
	private UILabel m_labelbuyComplete;

	[SerializeField]
	private UIButton m_btnGetAll;

	[SerializeField]
	private UILabel m_labelGetAll;

	[SerializeField]
	private UIRecycleScrollView m_scrollView;
	#endregion

	#region Data Variable
	// Data

	// Function

	#endregion

	#region Behavior Function
	void Awake()
	{
		m_btnBuy.SetEventOnClick( EventBuy );

		m_btnGetAll.SetEventOnClick( EventGetAll );

		GlobalUtils.SetUISound( gameObject );
	}
	#endregion

	#region Override Function
	public override void setEnable( object _obj = null )
	{
		base.setEnable( _obj );

		// caption
		m_labelCaption.text = SystemString.Get( "msg_alchemy_buy_level_fund" );
		m_labelVipMsg.text = SystemString.Get( "msg_buy_condition" );
		m_labelNeedStone.text = SystemString.Get( "msg_need" );
		
		m_labelBuy.text = SystemString.Get( "word_buy_ok" );
		m_labelbuyComplete.text = SystemString.Get( "word_buy_complete" );

		m_labelGetAll.text = SystemString.Get( "word_get_all_2" );

		TransparentLoading.Process( true, coRefreshContent() );
	}

	public override void setDisable()
	{
		base.setDisable();

		// The scroll view is torn down on disable and rebuilt by the next coRefreshContent.
		if( null != m_scrollView )
		{
			m_scrollView.Destory();
		}
	}

	protected override IEnumerator coRefreshContent()
	{
		MSFundLevelBounsTop cData = MonoSingleton<AlchemyDataProcess>.Instance.getFundData();

		// buy
		switch( cData.magic_stone_fund_level_bonus )
		{
		case 0:
			m_goBuyTypeBtn[ 0 ].SetActive( true );
			m_goBuyTypeBtn[ 1 ].SetActive( false );
			break;
		case 1:
			m_goBuyTypeBtn[ 0 ].SetActive( false );
			m_goBuyTypeBtn[ 1 ].SetActive( true );
			break;
		}

		m_labelNeedStoneCnt.text = SB.NumberStr( cData.level_bonus_open_cost );

		// Missions with status 1 come first, then the other statuses in ascending order, then
		// threshold_number in ascending order. Statuses 2, 0, 1 end up as 1, 0, 2, and two
		// status-0 missions with thresholds 30 and 10 sort as 10, 30. The status CompareTo only
		// separates two different non-1 statuses, because equal statuses return 0 there as well.
		cData.missionList.Sort( ( PlayerMissionData x, PlayerMissionData y ) =>
			{
				int nComp = 0;

				// 우선순위
				if( x.status == y.status )
				{
					nComp = 0;
				}
				else if( x.status == 1 && y.status != 1 )
				{
					nComp = -1;
				}
				else if( x.status != 1 && y.status == 1 )
				{
					nComp = 1;
				}

				if( nComp != 0 )
				{
					return nComp;
				}

				// status 정렬
				nComp = x.status.CompareTo( y.status );

				if( nComp != 0 )
				{
					return nComp;
				}

				master_missionRow row01 = Singleton<TableManager>.Instance.missionList.GetRow( x.mission_id );
				master_missionRow row02 = Singleton<TableManager>.Instance.missionList.GetRow( y.mission_id );

				nComp = row01.threshold_number.CompareTo( row02.threshold_number );

				return nComp;
			} );

		// The row count is taken after sorting, and cbItemUpdate later uses each row index to look
		// up missionList.
		m_scrollView.Init( "UI/Prefab/Scr_AlchemyStoneFundItem", cData.missionList.Count, cbItemUpdate, true );
		m_scrollView.InitPosition( false );
		m_scrollView.panel.depth = Panel_Depth;

		yield return null;
	}
	#endregion

	#region Private Function
	/// <summary>
	/// A row without a UIScr_AlchemyLevelItem is left untouched.
	/// </summary>
	void cbItemUpdate( GameObject _go, int _nIndex )
	{
		UIScr_AlchemyLevelItem cItem = _go.GetComponent<UIScr_AlchemyLevelItem>();
		if( null != cItem )
		{
			MSFundLevelBounsTop cData = MonoSingleton<AlchemyDataProcess>.Instance.getFundData();

			cItem.Set( _nIndex, cData.missionList[ _nIndex ], cbItemGet );
		}
	}

	/// <summary>
	/// IDs 3, 7 and 9 become "3,7,9". The comma goes before every ID except the first, so the
	/// string has no trailing comma; an empty list gives an empty string.
	/// </summary>
	void cbItemGet( List<int> _listID )
	{
		StringBuilder sbList = new StringBuilder();

		for( int i = 0; i < _listID.Count; i++ )
		{
			if( i > 0 )
			{
				sbList.Append( "," );
			}

			sbList.Append( _listID[ i ] );
		}

		TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coMissionGetIncentive( sbList.ToString() ) );
	}

	void cbBuyOk()
	{
		TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coMagicStoneFundOpenLevelBonus() );
	}
	#endregion

	#region Event Function
	void EventBuy( GameObject _go )
	{
		MSFundLevelBounsTop cData = MonoSingleton<AlchemyDataProcess>.Instance.getFundData();

		// 이미 구매
		if( cData.magic_stone_fund_level_bonus == 1 )
		{
			return;
		}

		// The VIP level is checked before the balance, so a player below the required VIP never
		// sees the price confirm or the cash shortage popup.
		if( cData.player_vip >= cData.level_bonus_open_vip )
		{
			if( MonoSingleton<AccountManager>.Instance.Cash_All >= cData.level_bonus_open_cost )
			{
				UIPopup_AlchemyLvFundBuy popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_AlchemyLvFundBuy>( PopupType.AlchemyLvFundBuy, true );
				if( null != popup )
				{
					popup.Set( cData.level_bonus_open_cost, cbBuyOk );
				}
			}
			else
			{
				// The shortfall shown is the cost minus MyPageData.paid_pf_coin_1: a cost of 500
				// with 320 held gives 180.
				long nDiff = cData.level_bonus_open_cost - MonoSingleton<AccountManager>.Instance.MyPageData.paid_pf_coin_1;
				UIPopup_NotEnoughCash cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughCash>( PopupType.NotEnoughCash, true );
				if( null != cPopup )
				{
					cPopup.Set( nDiff, string.Empty );
				}
			}
		}
		else
		{
			UIPopup_NotEnoughVipLv cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughVipLv>( PopupType.NotEnoughVipLv, true );
			if( null != cPopup )
			{
				cPopup.Set();
			}
		}
	}

	void EventHelp( GameObject _go )
	{
		GLink.sharedInstance().executeArticle( (int)GLink.BRIDGE_LINK_ARTICLE.ALCHEMY_LEVEL_FUND );
	}

	void EventGetAll( GameObject _go )
	{
		List<int> getList = new List<int>();
		MSFundLevelBounsTop cData = MonoSingleton<AlchemyDataProcess>.Instance.getFundData();

		// Nothing is collected unless the fund is bought. A mission is claimed only when its
		// status is 1 and the player's level has reached its threshold_number, and no request is
		// sent if none qualify.
		if( cData.magic_stone_fund_level_bonus == 1 )
		{
			for( int i = 0; i < cData.missionList.Count; ++i )
			{
				if( 1 == cData.missionList[ i ].status )
				{
					master_missionRow row = Singleton<TableManager>.Instance.missionList.GetRow( cData.missionList[ i ].mission_id );

					// 레벨 체크
					if( MonoSingleton<AccountManager>.Instance.MyPageData.level >= row.threshold_number )
					{
						getList.Add( cData.missionList[ i ].mission_id );
					}
				}
			}
		}

		if( getList.Count > 0 )
		{
			cbItemGet( getList );
		}
	}
	#endregion
}
