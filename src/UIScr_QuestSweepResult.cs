/*
 * Shows one entry of a quest sweep result list in one of two layouts chosen by the data's result
 * type. A sweep entry shows its run count, experience, gold and merged drop icons; a result entry
 * shows totals, the experience needed for the next level and icons for the deck units. Set returns
 * every pooled icon the row holds before filling it, and OnReleaseUIResources does the same and
 * also clears the drop lists. The icon arrays are created in Awake, so Set and release rely on
 * Awake having run. Only the result layout stores the callback that the OK button calls with 0.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Quest スイープ結果リストアイテム
/// </summary>
public class UIScr_QuestSweepResult : UIRecycleScrollItem
{
	/// <summary>
	/// empty has no layout of its own: Set hides both roots and fills nothing for it.
	/// </summary>
	public enum SweepResultType
	{
		empty = 0,
		sweep,
		result,
	}

	private const int	Max_Item_Count = 5;
	/// <summary>
	/// Number of deck slots shown in the result layout; it sizes the icon arrays and bounds the
	/// loop over deck units, so tsmCharIcon needs at least this many entries.
	/// </summary>
	private const int	Max_Char_Count = 5;

	public GameObject goSweep;
	public GameObject goResult;

	// スイープ系
	public UILabel labelSweepNum;					// スイープ回数
	public UILabel labelPlayerExp;					// 獲得経験値
	public UILabel labelGold;						// 獲得G
	public Transform[] tsmRewardIcon;				// ドロップアイコンの親

	private List<RewardIcon> RewardIcon;
	/// <summary>
	/// Reward icons taken from the pool in the sweep layout; ReleaseItem returns them and clears
	/// the list.
	/// </summary>
	List<GameObject> goRewardIcon = new List<GameObject>();
	private List<DropItem> dropItemList = new List<DropItem>();
	private List<DropItem> dropEquipmentList = new List<DropItem>();
	/// <summary>
	/// Items sorted by id followed by equipment sorted by id; EventListUpdate reads from it by
	/// index.
	/// </summary>
	private List<DropItem> dropRewardList = new List<DropItem>();

	// リザルト系
	public UILabel labelPlayerLv;					// プレイヤーレベル
	public UILabel labelTotalPlayerExp;				// 経験値 獲得時
	public UILabel labelTotalPlayerExpNext;			// 経験値 次のLvまで
	public UILabel labelTotalGold;					// G獲得時
	public UILabel labelTotalUnitExp;				// 経験値 経験値
	public UILabel labelEquipmentExp;				// チーム装備経験値
	
	public Transform[] tsmCharIcon;					// キャラアイコン
	/// <summary>
	/// Pooled result icons by deck slot; an empty slot stays null.
	/// </summary>
	GameObject[] goCharIcon;
	CharIcon_BattleResult[] CharIcon;
	public UILabel labelUnitExpText;
	
	// 共通
	public UIRecycleScrollView scrollview;			// スクロールビュー
	public UIButton btnOK;							// OKボタン

	private QuestSweepResultData		Data			= null;
	private Action<int> cbOk = null;

	void Awake()
	{
		btnOK.SetEventOnClick( EventOk );
		goCharIcon = new GameObject[Max_Char_Count];
		CharIcon = new CharIcon_BattleResult[Max_Char_Count];

		labelUnitExpText.text = SystemString.Get( "label_unit_get_exp" );

		GlobalUtils.SetUISound( this.gameObject );
	}

	public void Set( QuestSweepResultData data, GameObject parentObj, Action<int> cb = null )
	{
		Data = data;

		// Both roots are hidden when the type is empty.
		goSweep.SetActive( Data.ResultType == SweepResultType.sweep );
		goResult.SetActive( Data.ResultType == SweepResultType.result );

		// 一回お掃除
		ReleaseItem();

		switch( data.ResultType )
		{
		case SweepResultType.sweep:	// スイープ
			// スイープ回数
			labelSweepNum.text = SB.FormatStr( SystemString.Get( "label_sweep_try_count" ), data.Data.sweep_num );

			// 獲得経験値
			labelPlayerExp.text = SB.Str( data.Data.exp );

			// 獲得G
			labelGold.text = SB.Str( data.Data.gold );

			// The lists are rebuilt for each sweep entry, so counts from an earlier Set do not
			// carry over.
			dropItemList.Clear();
			dropEquipmentList.Clear();
			dropRewardList.Clear();

			// 表示用リストの作成
			DropItem chkDrop = null;
			// Drops are merged by id: the first drop of an id is added with Copy(), and later ones
			// add their count to that entry, e.g. item 10 ×2 and item 10 ×3 become one item 10 ×5;
			// a drop with both an item id and an equipment id enters both lists.
			for( int i=0 ; i<data.Data.drop.Count ; i++ )
			{
				// ドロップアイテムの場合
				if( data.Data.drop[i].item_id > 0 )
				{
					// 同じIDのアイテムを探す
					chkDrop = dropItemList.Find( x => x.item_id == data.Data.drop[i].item_id );

					// 追加データの情報を
					if( chkDrop != null )
					{
						// ドロップ済みのアイテム
						chkDrop.count += data.Data.drop[i].count;
					}
					else
					{
						// まだドロップしていないアイテム
						dropItemList.Add( data.Data.drop[i].Copy() );
					}
				}

				// チーム装備の場合
				if( data.Data.drop[i].equipment_id > 0 )
				{
					// 同じIDのアイテムを探す
					chkDrop = dropEquipmentList.Find( x => x.equipment_id == data.Data.drop[i].equipment_id );

					// 追加データの情報を
					if( chkDrop != null )
					{
						// ドロップ済みのアイテム
						chkDrop.count += data.Data.drop[i].count;
					}
					else
					{
						// まだドロップしていないアイテム
						dropEquipmentList.Add( data.Data.drop[i].Copy() );
					}
				}
			}

			// リストを並び替える
			dropItemList = dropItemList.OrderBy(x => x.item_id).ToList() ;
			// Items are added before equipment, so every item precedes every equipment entry in
			// dropRewardList.
			dropRewardList.AddRange( dropItemList );

			// rewardCnt is shared across items and equipment, so icons fill tsmRewardIcon slots in
			// a row; drops beyond the last slot are not shown.
			int rewardCnt = 0;
			// Icons fill slots in sorted order, e.g. with four slots, three items and two
			// equipment, the items take slots 0 to 2 and only the first equipment is shown.
			for( int i=0 ; i<dropItemList.Count ; i++ )
			{
				// アイテムIDが 「0」→「報酬なし」 のため飛ばす
				if( dropItemList[i].item_id == 0 ){ continue; }
				if( rewardCnt >= tsmRewardIcon.Length ){ break; }

				// 報酬アイコンをつける
				GameObject goObj = UIPool.Instance.GetGameObject( "UI/Prefab/RewardIcon", tsmRewardIcon[rewardCnt] );
				RewardIcon iRewardIcon = goObj.GetComponent<RewardIcon>();

				// アイテム
				if( dropItemList[i].item_id > 0 )
				{
					iRewardIcon.SetItem( dropItemList[i].item_id, dropItemList[i].count );
					rewardCnt++;
				}

				goRewardIcon.Add( goObj );
			}

			// リストを並び替える
			dropEquipmentList = dropEquipmentList.OrderBy(x => x.equipment_id).ToList() ;
			dropRewardList.AddRange( dropEquipmentList );

			for( int i=0 ; i<dropEquipmentList.Count ; i++ )
			{
				// アイテムIDが 「0」→「報酬なし」 のため飛ばす
				if( dropEquipmentList[i].equipment_id == 0 ){ continue; }
				if( rewardCnt >= tsmRewardIcon.Length ){ break; }

				// 報酬アイコンをつける
				GameObject goObj = UIPool.Instance.GetGameObject( "UI/Prefab/RewardIcon", tsmRewardIcon[rewardCnt] );
				RewardIcon iRewardIcon = goObj.GetComponent<RewardIcon>();
				// チーム装備
				if( dropEquipmentList[i].equipment_id > 0 )
				{
					Debug.Log( dropEquipmentList[i].equipment_id );
					iRewardIcon.SetEquipment( dropEquipmentList[i].equipment_id, dropEquipmentList[i].count );
					rewardCnt++;
				}

				goRewardIcon.Add( goObj );
			}
			break;

		case SweepResultType.result:	// リザルト
			{
				// プレイヤーレベル
				labelPlayerLv.text = SB.Str( MonoSingleton<AccountManager>.Instance.MyPageData.level );
				// G獲得時
				labelTotalGold.text = SB.Str( data.Data.gold );
				// 経験値 獲得時
				labelTotalPlayerExp.text = SB.Str( data.Data.exp );
				// 経験値 経験値
				labelTotalUnitExp.text = SB.Str( data.Data.unit_exp );
				// チーム装備
				labelEquipmentExp.text = SB.Str( data.Data.equipment_exp );

				// 経験値 次のLvまで
				master_player_expRow expData = Singleton<TableManager>.Instance.player_expList.GetRow( MonoSingleton<AccountManager>.Instance.MyPageData.level + 1 );
				// Experience to the next level is the threshold of the row for level + 1 minus
				// current exp, e.g. 1200 − 950 = 250; with no row for the next level it shows 0.
				int nextExp = 0;
				if( expData != null )
				{
					nextExp = expData.threshold_exp - MonoSingleton<AccountManager>.Instance.MyPageData.exp;
				}
				labelTotalPlayerExpNext.text = SB.Str( nextExp );


				// キャラアイコン
				PlayerUnit iUnit = null;
				PlayerDeck deck = MonoSingleton<AccountManager>.Instance.GetDeck( Data.DeckType );
				// Each deck slot is read by index; empty slots get no icon and keep a null entry
				// in goCharIcon.
				for( int i = 0; i < Max_Char_Count; i++ )
				{
					iUnit = AccountManager.Instance.GetDeckUnit( deck, i );
					if( iUnit == null ) { continue; }

					goCharIcon[i] = UIPool.Instance.GetGameObject( "UI/Prefab/CharIcon_BattleResult", tsmCharIcon[i] );
					CharIcon[i] = goCharIcon[i].GetComponent<CharIcon_BattleResult>();
					CharIcon[i].Set( iUnit, data.Data.unit_exp );
					UnitData charaData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData( iUnit.id );
					// Each unit's equipment list comes from the character data and is shown with
					// the sweep's equipment experience.
					CharIcon[i].setEquip( charaData.EquipmentList, data.Data.equipment_exp );
				}
				// Only the result layout stores a callback; a sweep Set leaves cbOk unchanged.
				cbOk = cb;
			}
			break;
		}
	}

	/// <summary>
	/// Fills a recycled icon at size 0.6 from dropRewardList by index, checking the item id first
	/// and the equipment id second; an entry with neither id leaves the icon as it was.
	/// </summary>
	private void EventListUpdate( GameObject go, int index )
	{
		RewardIcon Icon = go.GetComponent<RewardIcon>();

		if( Icon != null )
		{
			// アイテム
			if( dropRewardList[index].item_id > 0 )
			{
				Debug.Log( dropRewardList[index].item_id );
				Icon.SetItem( dropRewardList[index].item_id, dropRewardList[index].count );
				Icon.SetSize(0.6f);
			}
			// チーム装備
			else if( dropRewardList[index].equipment_id > 0 )
			{
				Debug.Log( dropRewardList[index].equipment_id );
				Icon.SetEquipment( dropRewardList[index].equipment_id, dropRewardList[index].count );
				Icon.SetSize(0.6f);
			}
		}
	}

	#region UIリソース解放
	/// <summary>
	/// Clears the scroll view if one is assigned, returns every reward icon to the pool and clears
	/// the list, then returns each character slot and nulls it, so the next Set starts with no
	/// icons held.
	/// </summary>
	private void ReleaseItem()
	{
		if( scrollview != null )
		{
			scrollview.Destory();
		}

		for( int i = 0; i < goRewardIcon.Count; i++ )
		{
			UIPool.Instance.Return( "UI/Prefab/RewardIcon", goRewardIcon[i] );
		}
		goRewardIcon.Clear();

		for( int i = 0; i < goCharIcon.Length; i++ )
		{
			UIPool.Instance.Return( "UI/Prefab/CharIcon_BattleResult", goCharIcon[i] );
			goCharIcon[i] = null;
		}
	}

	public override void OnReleaseUIResources()
	{
		// Clearing the drop lists here discards the merged drop data as well as the icons.
		dropItemList.Clear();
		dropEquipmentList.Clear();
		ReleaseItem();
	}
	#endregion // UIリソース解放

	//==============================
	// Event
	//==============================
	/// <summary>
	/// OKボタン
	/// </summary>
	private void EventOk( GameObject go )
	{
		// Always passes 0 to the callback.
		if( cbOk != null ) { cbOk( 0); }
	}
}
