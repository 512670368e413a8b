/*
 * Shows one mission row with a description, a countdown to the mission's finish time, an optional
 * progress bar, the first reward as a pooled icon, and every reward as text. Update redraws the
 * countdown each frame from the server clock once Set has bound data. Set returns any earlier icon
 * before taking a new one, and OnDisable returns it as well. The receive button first calls the
 * caller's callback with the row id and then sends the incentive request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScr_Mission : UIRecycleScrollItem
{
	[SerializeField] Transform m_trnIconRoot  = null;
	[SerializeField] UILabel   m_labelDesc    = null;
	[SerializeField] UILabel   m_labelRewardDesc = null;
	[SerializeField] UILabel   m_labelRemainTime = null;
	[SerializeField] UILabel   m_labelProgress   = null;
	[SerializeField] UISlider  m_slider       = null;
	[SerializeField] UIButton  m_btnGet       = null;
	[SerializeField] UILabel   m_labelGet     = null;
	[SerializeField] UIButton  m_btnChallenge = null;
	[SerializeField] UILabel   m_labelChallenge = null;

	GameObject m_goRewardIcon = null;
	System.Action<int> callback;
	PlayerMissionData m_cData = null;
	/// <summary>
	/// Parsed from the mission's finished_at string in Set, and Update counts down to it.
	/// </summary>
	DateTime m_dateFinish = new DateTime();

	void Awake()
	{
		m_btnGet.SetEventOnClick(EventGetReward);
		m_btnChallenge.SetEventOnClick(EventChallenge);
		GlobalUtils.SetUISound( gameObject );
	}

	void OnDisable()
	{
		OnReleaseUIResources();
	}

	void Update()
	{
		// Before the first Set there is nothing to count down to.
		if( m_cData == null ) return;

		DateTime datetimeNow = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
		TimeSpan cTime = m_dateFinish - datetimeNow;
		// Days are folded into hours, so 1 day 6 h 5 m 9 s shows as "30:5:9". No field is
		// zero-padded, and after the finish time every part turns negative.
		int nTotalHour = cTime.Days * 24 + cTime.Hours;

		m_labelRemainTime.text = string.Format( "{0}:{1}:{2}", nTotalHour, cTime.Minutes, cTime.Seconds );
	}

	public void Set( PlayerMissionData data, System.Action<int> cb )
	{
		m_cData = data;
		callback = cb;

		// Runs after the new data is stored, so repeated Set calls on a recycled row never hold
		// two pooled icons.
		OnReleaseUIResources();

		// ミッションマスター
		master_missionRow cMissionData = Singleton<TableManager>.Instance.missionList.GetRow( data.mission_id );
		List<master_mission_rewardRow> listRewardData = null;
		Singleton<TableManager>.Instance.mission_rewardDictionary.TryGetValue( data.mission_id, out listRewardData );

		// 詳細タブ
		m_labelDesc.text = cMissionData.description;
		// DateTime.Parse uses the current culture and throws FormatException on a string it cannot
		// read.
		m_dateFinish = DateTime.Parse( cMissionData.finished_at );

		if( IsVisibleBarType( cMissionData.mission_group_id ) )
		{
			// 設定値によってはバー非表示にしたい.
			m_slider.gameObject.SetActive( true );
			SetSlider( m_cData.progress, cMissionData.threshold_number );
		}
		else
		{
			m_slider.gameObject.SetActive( false );
		}

		// 報酬は進捗数が０以上かつ報酬を受け取っていない際に受け取れる.
		bool bClear     = (m_cData.status == 0) ? false : true;
		bool bIncentive = (m_cData.status == (int)MissionStatus.Achieved) ? true : false;
		m_btnGet.isEnabled = ( bIncentive == false );
		// MEMO : 報酬内容はマスターに存在する複数であっても１つ目のみ表示する.
		if( listRewardData != null )
		{
			string strReward = string.Empty;
			// Every reward appends "name×amount" plus two spaces to the text; for example, an item
			// A×2 and 100 exp give "A×2  exp×100  ". Content types outside the three cases add
			// nothing.
			for( int i = 0; i < listRewardData.Count; i++ )
			{
				if( i == 0 )
				{
					m_goRewardIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/RewardIcon", m_trnIconRoot );
					RewardIcon icon = m_goRewardIcon.GetComponent<RewardIcon>();
					MissionContentsType type = GD.MissionContentsType.toEnum( listRewardData[i].contents_type );

					switch( type )
					{
						case MissionContentsType.item:
							icon.SetItem( listRewardData[ i ].contents_id, listRewardData[ i ].amount, cbLongTabItem );

							master_itemRow cItemData = Singleton<TableManager>.Instance.itemList.GetRow( listRewardData[ i ].contents_id );
							if( cItemData != null )
							{
								strReward += SB.Str( cItemData.name, "×", listRewardData[i].amount, "  " );
							}
							break;

						case MissionContentsType.unit:
							icon.SetUnit( listRewardData[ i ].contents_id, listRewardData[ i ].amount );

							master_unitRow cUnitData = Singleton<TableManager>.Instance.unitList.GetRow( listRewardData[ i ].contents_id );
							if( cUnitData != null )
							{
								strReward += SB.Str( cUnitData.name_ja, "×", listRewardData[i].amount, "  " );
							}
							break;

						case MissionContentsType.player_exp:
							icon.SetETCItem( "item_000", listRewardData[ i ].amount, null );

							// The exp reward has no item row, so its label comes from the
							// "player_exp" entry in the skill string table.
							string strItemExp = Singleton<TableManager>.Instance.skillstringList.GetRow( "player_exp" ).str_jp;
							strReward += SB.Str( strItemExp, "×", listRewardData[i].amount, "  " );
							break;
					}

					// Marks the icon as cleared only for a cleared mission whose status is not
					// Achieved.
					icon.SetClear( bClear && ( bIncentive == false ) );
				}
				else
				{
					MissionContentsType type = GD.MissionContentsType.toEnum( listRewardData[i].contents_type );
					switch( type )
					{
						case MissionContentsType.item:
							master_itemRow cItemData = Singleton<TableManager>.Instance.itemList.GetRow( listRewardData[ i ].contents_id );
							if( cItemData != null )
							{
								strReward += SB.Str( cItemData.name, "×", listRewardData[i].amount, "  " );
							}
							break;

						case MissionContentsType.unit:
							master_unitRow cUnitData = Singleton<TableManager>.Instance.unitList.GetRow( listRewardData[ i ].contents_id );
							if( cUnitData != null )
							{
								strReward += SB.Str( cUnitData.name_ja, "×", listRewardData[i].amount, "  " );
							}
							break;

						case MissionContentsType.player_exp:
							string strItemExp = Singleton<TableManager>.Instance.skillstringList.GetRow( "player_exp" ).str_jp;
							strReward += SB.Str( strItemExp, "×", listRewardData[i].amount, "  " );
							break;
					}
				}
			}
			m_labelRewardDesc.text = strReward;
		}

		// とりあえずは消しておく.
		m_btnChallenge.SetActive( false );

		// 報酬取得#アイテム取得ボタンは、達成済ミッションのタブ選択時に表示。押下可能時は「受取り」と表示。受取り済の際は押下不可に。
		m_btnGet.SetActive( bClear == true );
		m_labelGet.text = SystemString.Get( LC.Id.word_reception );

		// #チャレンジリストにある関連画面へジャンプする為のボタンは、未達成ミッションのタブ選択時に表示
		m_labelChallenge.text = SystemString.Get( LC.Id.word_go );
	}

	public override void OnReleaseUIResources()
	{
		if( m_goRewardIcon != null )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/RewardIcon", m_goRewardIcon, false );
			m_goRewardIcon = null;
		}
	}

	void EventSelect( GameObject go )
	{
	}

	void SetSlider( int progress, int max )
	{
		m_labelProgress.text = SB.FormatStr( SystemString.Get( LC.Id.text_mission_progress ), progress, max );
		// The fill is progress divided by threshold; for example, 3 of 10 gives 0.3.
		m_slider.value       = (float)progress / (float)max;
	}
	/// <summary>
	/// Handed to the reward icon as its callback; it opens the item detail popup for the tapped
	/// item id.
	/// </summary>
	public void cbLongTabItem( int value )
	{
		UIPopup_ItemDetail cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ItemDetail>( PopupType.ItemDetail, true );
		if ( cPopup != null ) cPopup.Set( UIPopup_ItemDetail.ItemType.Item, value ); 
	}

	void EventGetReward( GameObject go )
	{
		// 報酬獲得完了系処理（ボタン画像を受け取り済にするなど）,
		if( callback != null )
		{
			// Passes the row's own id, while the request below sends mission_id as a string.
			callback( m_cData.id );
		}

		// 報酬アイテム受け取り通信
		TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coMissionGetIncentive( SB.Str( m_cData.mission_id ) ) );
	}

	void EventChallenge( GameObject go )
	{
		// ミッション詳細
		UIPopup_MissionDetail cPopupMissionDetail = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_MissionDetail>( PopupType.MissionDetail, true );
		if( cPopupMissionDetail != null )
		{
			cPopupMissionDetail.Set( m_cData.mission_id );
		}
	}

	bool IsVisibleBarType( int id )
	{
		// 回数, MISSION GROUP ID.32, 33, 34, 20
		if ( id == 32 ||
		     id == 33 ||
		     id == 34 ||
		     id == 20 )
		{
			return false;
		}

		// Every group id other than the four listed keeps the progress bar.
		return true;
	}
}
