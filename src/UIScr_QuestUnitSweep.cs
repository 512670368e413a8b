/*
 * One row of a recycled scroll list that shows up to five quests of a single unit, each slot with
 * a reward icon, a status label and one of two buttons. Set sorts the player's progress entries by
 * quest id and takes the unit from the first entry. RefreshRemainCount then redraws every slot: it
 * returns the pooled reward icons, draws a new icon for each master quest of the unit, and marks
 * slots with progress as invasion, sweep or refresh and the remaining quests as locked. Slot i is
 * tied to progress entry i and master quest i, and EventSweep acts on the state stored for the
 * clicked slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UIScr_QuestUnitSweep : UIRecycleScrollItem
{
	/// <summary>
	/// Fixed slot count. Awake indexes btnSweep and btnSweepAllow from 0 to 4, so both serialized
	/// arrays need at least five entries, and a unit with more than five master quests would run
	/// past goRewardIcon.
	/// </summary>
	private const int Max_Quest_Count 	= 5;

	public  UILabel	labelUnitName;
	public  UILabel[] labelState;
	public  UILabel[] labelBtnSweep;
	public	UILabel[] labelBtnSweepAllow;
	public  UIButton[] btnSweep;
	public  UIButton[] btnSweepAllow;

	private master_questRow	baseData;

	public  Transform[]		tsmRewardIcon;
	private	GameObject[]	goRewardIcon;
	private	RewardIcon[]	rewardIcon;

	public  GameObject[]	goLock;
	private enum BtnSweepState
	{
		sweep,
		invasion,
		disable,
		refresh
	}
	/// <summary>
	/// Per-slot action written by RefreshRemainCount and read by EventSweep; every slot starts as
	/// disable, which EventSweep ignores, so a click before the first Set does nothing.
	/// </summary>
	private BtnSweepState[]	sweepBtnState;

	private List<master_questRow>	baseQuestList;
	private List<QuestBase>			progressQuestDataList;

	private System.Action<QuestBase>	callbackInvasion;
	private System.Action<QuestBase>	callbackSweep;

    // Use this for initialization
    void Awake()
    {
		goRewardIcon	= new GameObject[ Max_Quest_Count ];
		rewardIcon		= new RewardIcon[ Max_Quest_Count ];

		sweepBtnState	= new BtnSweepState[ Max_Quest_Count ];
		for( int i = 0; i < Max_Quest_Count; i++ )
		{
			// Both buttons of a slot share one handler; EventSweep tells the slots apart by
			// comparing the clicked GameObject against each button.
			btnSweep[ i ].SetEventOnClick( EventSweep );
			btnSweepAllow[ i ].SetEventOnClick( EventSweep );
			sweepBtnState[ i ] = BtnSweepState.disable;
		}
		GlobalUtils.SetUISound( gameObject );
    } // Awake()

	public void Set( List<QuestBase> dataList, System.Action<QuestBase> cbInvasion, System.Action<QuestBase> cbSweep )
	{
		if( dataList == null ||
			dataList.Count == 0 )
			return;

		// ToList builds a new sorted list, so the caller's list keeps its order; after sorting,
		// entry i is the quest shown in slot i.
		dataList = dataList.OrderBy( x => x.Base.id ).ToList();

		progressQuestDataList	= dataList;
		
		// Only the lowest-id entry's unit_id is used to find the unit name and the master quest
		// list.
		baseData		= dataList[ 0 ].Base;
		
		RefreshRemainCount();

		callbackInvasion	= cbInvasion;
		callbackSweep		= cbSweep;
	}

	public override void OnReleaseUIResources()
	{
		for( int i = 0; i < goRewardIcon.Length; i++ )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/RewardIcon", goRewardIcon[ i ] );
			rewardIcon[ i ]		= null;
			goRewardIcon[ i ]	= null;
		}
	} // OnReleaseUIResources()

	private	void	RefreshRemainCount()
	{
		master_unitRow	unitBase = Singleton<TableManager>.Instance.unitList.GetRow(  baseData.unit_id );
		if( unitBase != null )
		{
			labelUnitName.text	= unitBase.name_ja;
		}
		else
		{
			labelUnitName.text	= "Not Found";
		}


		// baseQuestList holds every master quest of the unit, including those the player has no
		// progress on; its length sets how many slots get an icon and where the locked slots end.
		Singleton<TableManager>.Instance.unitQuestDictionary.TryGetValue( baseData.unit_id, out baseQuestList );

		// Returns all icons from the previous draw before new ones are taken, so a redraw (such as
		// after a recovery purchase) does not stack icons under tsmRewardIcon.
		OnReleaseUIResources();

		for( int i = 0; i < baseQuestList.Count; i++ )
		{
			goRewardIcon[ i ]	= MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/RewardIcon", tsmRewardIcon[ i ] );
			rewardIcon[ i ]		= goRewardIcon[ i ].GetComponent<RewardIcon>();

			bool				isFound	= false;
			// Waves are searched in order and the search stops at the first drop row of the first
			// wave that has drops, so one reward is shown per quest. item_id wins over
			// equipment_id, and a row with both at 0 still ends the search.
			List<master_waveRow> waveList = Singleton<TableManager>.Instance.waveDictionary[ baseQuestList[ i ].id ];
			foreach( var wave in waveList )
			{
				List<master_item_dropRow> itemDropList	= null;
				if( Singleton<TableManager>.Instance.itemDropDictionary.TryGetValue( wave.id, out itemDropList ) == true )
				{
					for( int j = 0; j < itemDropList.Count; j++ )
					{
						if( itemDropList[ j ].item_id != 0 )
						{
							rewardIcon[ i ].SetItem( itemDropList[ j ].item_id, 1 );
						}
						else if( itemDropList[ j ].equipment_id != 0 )
						{
							rewardIcon[ i ].SetEquipment( itemDropList[ j ].equipment_id, 1 );
						}
						rewardIcon[ i ].SetDisableItemCount();
						isFound = true;
						break;
					}
				}
				if( isFound == true )
				{
					break;
				}
			}
		} // for( i )

		for( int i = 0; i < progressQuestDataList.Count; i++ )
		{
			btnSweep[ i ].isEnabled	= true;
			// A quest counts as cleared only with at least one clear and a best result of GreenA
			// or better; otherwise the slot offers invasion.
			if( progressQuestDataList[ i ].PlayerQuest.clear_count == 0 || progressQuestDataList[ i ].PlayerQuest.clear_result < ResultType.GreenA )
			{// 未クリア.
				labelState[ i ].text		= SystemString.Get( "label_clear_yet" );
				labelBtnSweep[ i ].text 	= SystemString.Get( "word_invasion" );
				sweepBtnState[ i ]			= BtnSweepState.invasion;
				btnSweepAllow[ i ].SetActive( false );
				btnSweep[ i ].SetActive( true );
			}
			else // クリア済み.
			{
				// Remaining = daily limit − attempts used + attempts recovered; for example limit
				// 3, total 5, recovery 3 gives 1 sweep left.
				int remainCount = progressQuestDataList[ i ].PlayerQuest.max_daily_limit_count - progressQuestDataList[ i ].PlayerQuest.total_count + progressQuestDataList[ i ].PlayerQuest.recovery_count;
				labelState[ i ].text		= SB.FormatStr( SystemString.Get( "label_today_remain_count" ), remainCount );

				if( remainCount > 0 )// 挑戦可能（挑戦回数がnullでない、かつ0回より大きい.
				{
					labelBtnSweepAllow[ i ].text	= SB.FormatStr( SystemString.Get( "label_remain_sweep" ), remainCount );
					sweepBtnState[ i ]		= BtnSweepState.sweep;
					btnSweepAllow[ i ].SetActive( true );
					btnSweepAllow[ i ].isEnabled	= ( remainCount > 0 );
					btnSweep[ i ].SetActive( false );
				}
				else
				{
					// Zero or negative remaining switches the slot to refresh, which opens the
					// purchase popup on click.
					btnSweep[ i ].SetActive( true );
					btnSweepAllow[ i ].SetActive( false );
					sweepBtnState[ i ]		= BtnSweepState.refresh;
					labelBtnSweep[ i ].text = SystemString.Get( "label_refresh_quest_count" );
				}
			}
			goLock[ i ].SetActive( false );
		} // for i ( クエストを進捗情報のあるものだけ見る. )

		// これは、進捗情報がないものにアクセスするため、アタリ判定はプレイヤーの情報から引っ張ってくるしかない.
		for( int i = progressQuestDataList.Count; i < baseQuestList.Count; i++ )
		{
			// Slots past the progress entries are quests without player progress; their count
			// comes from QuestDataProcess, and they get a disabled button and the lock.
			labelState[ i ].text	= SystemString.Get( "label_unlock_yet" );

			int maxDailyLimitCount	= MonoSingleton<QuestDataProcess>.Instance.GetMaxDailyLimitCount( baseQuestList[ i ].id );
			labelBtnSweep[ i ].text	= SB.FormatStr( SystemString.Get( "label_remain_sweep" ), maxDailyLimitCount );

			btnSweep[ i ].SetActive( true );
			{
				btnSweep[ i ].isEnabled	= false;
			}
			btnSweepAllow[ i ].SetActive( false );
			sweepBtnState[ i ]			= BtnSweepState.disable;
			goLock[ i ].SetActive( true );
		}
	}

	/// <summary>
	/// Finds the slot whose button was clicked. Invasion and sweep pass that slot's progress entry
	/// to the callback given in Set, refresh opens the attempt purchase popup, and disable (all
	/// locked slots) does nothing.
	/// </summary>
	public void EventSweep( GameObject go )
	{
		for( int i = 0; i < Max_Quest_Count; i++ )
		{
			if( btnSweep[ i ].gameObject == go ||
					btnSweepAllow[ i ].gameObject == go )
			{
				switch( sweepBtnState[ i ] )
				{
				case BtnSweepState.invasion:
					if( callbackInvasion != null )
					{
						callbackInvasion( progressQuestDataList[ i ] );
					}
					break;
				case BtnSweepState.sweep:
					if( callbackSweep != null )
					{
						callbackSweep( progressQuestDataList[ i ] );
					}
					break;
				case BtnSweepState.refresh:
					var	dialogRecovery	= MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_PvPBuyRefreshCount>( PopupType.PvPBuyRefreshCount, true, false );
					if( dialogRecovery != null )
					{
						// Copied to a local because the for-loop variable i is shared across
						// iterations, so a closure reading progressQuestDataList[i] after the loop
						// would see the final value.
						QuestBase recoveryQuest	= progressQuestDataList[ i ];
						// OK buys more attempts and redraws the row once the request
						// returns; Buy opens the VIP shop on the coin tab.
						dialogRecovery.Set( UIPopup_PvPBuyRefreshCount.Type.Quest, ( x ) =>
							{
								switch( x )
								{
								case (int)UIPopup_PvPBuyRefreshCount.ResultStatus.OK:
									// The recovery request passes the id of the quest in the
									// clicked slot.
									TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coQuestRecoveryLimitCount(
																											recoveryQuest.Base.id,
																											( xRecovery ) =>
																											{
																												// Redraws every slot from progressQuestDataList once
																												// the recovery request returns.
																												RefreshRemainCount();
																											} ) );
									break;
								case (int)UIPopup_PvPBuyRefreshCount.ResultStatus.Buy:
									{
										MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend	= VipShopMenu.platform_coin;
										MonoSingletonDontDestroyed<ScreenManager>.Instance.Set( ScreenState.VipShop );
									}
									break;
								}
							},
							progressQuestDataList[ i ].PlayerQuest.needPfCoin
						  );
					}
					break;
				}
			}
		} // for i
	}
}
