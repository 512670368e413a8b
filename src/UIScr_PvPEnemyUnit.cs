/*
 * Shows one selectable PvP opponent in a recycled scroll list and reports the chosen player's id
 * through a callback. Set takes a character icon from the pool and fills the name, level, rank and
 * deck power. It shows the union name either from cached data or after an asynchronous request
 * fills it in. The select button is wired in Start, and OnReleaseUIResources returns the pooled
 * icon, which Set also does first when the row already holds one.
 */
using UnityEngine;

using System;

/// <summary>
/// PvP Select Enemy
/// </summary>
public class UIScr_PvPEnemyUnit : UIRecycleScrollItem
{
	public Transform tsmUnitIcon;				// ユニットアイコン
	public UILabel labelUserName;				// 名前
	public UILabel labelUserLevel;				// Lv
	public UILabel labelUnionName;				// ユニオン名
	public UILabel labelRank;					// 順位
	public UILabel labelTotalPower;				// 総合力
	public GameObject goUnionRoot;				// ユニオン
	public UIButton btnSelect;					// 選択

	private GameObject	goCharIcon;
	private CharIcon	charIcon;
	private Action<int> callback;
	private TargetPlayer target;

	//-------------------------------------------------------------
	// MonoBehaviour
	//-------------------------------------------------------------
	void Start()
	{
		btnSelect.SetEventOnClick( EventSelect );
		GlobalUtils.SetUISound( this.gameObject );
	}
	//-------------------------------------------------------------
	// Public
	//-------------------------------------------------------------
	public void Set( TargetPlayer targetPlayer, PlayerDeck targetDeck, Action<int> cb )
	{
		target = targetPlayer;
		// アイコンセット
		if( goCharIcon != null )
		{
			OnReleaseUIResources();
		}
		goCharIcon = UIPool.Instance.GetGameObject( "UI/Prefab/Ico_CharaIcon", tsmUnitIcon );
		charIcon = goCharIcon.GetComponent<CharIcon>();

		// 基本情報セット
		labelUserName.text = targetPlayer.name;
		labelUserLevel.text = SB.FormatStr( SystemString.Get( "pvp_level_text" ), targetPlayer.level );
		labelRank.text = SB.Str( targetPlayer.colosseo_rank );

		// Without a deck, the power label shows 0.
		if( targetDeck != null )
		{
			labelTotalPower.text = SB.Str( targetDeck.total_power );
		}
		else
		{
			labelTotalPower.text = "0";
		}

		// ユニオン
		goUnionRoot.SetActive( false );
		// The union block starts hidden and appears only for a positive union id whose data is
		// cached now or arrives later through onGetUnionData.
		if( targetPlayer.union_id > 0 )
		{
			UnionData unionData = MonoSingleton<UnionDataProcess>.Instance.GetUnionData( targetPlayer.union_id );
			if( unionData != null )
			{
				goUnionRoot.SetActive( true );
				labelUnionName.text = unionData.name;
			}
			else
			{
				// 未取得なら取る
				TransparentLoading.Process( true, MonoSingleton<APIRequest>.Instance.coUnionGetData( targetPlayer.union_id, onGetUnionData ));
			}
		}

		// 代表キャラセット
		master_unitRow unit = Singleton<TableManager>.Instance.unitList.GetRow( targetPlayer.recommend_unit.recommend_unit_id );
		// With no matching unit row, the icon stays unset and is sized 1.
		if( unit != null )
		{
			charIcon.Set( unit );
		}
		else
		{
			charIcon.SetSize( 1f );
		}

		// コールバック登録
		callback = cb;
	}

	public override void OnReleaseUIResources()
	{
		if( goCharIcon != null )
		{
			UIPool.Instance.Return( "UI/Prefab/Ico_CharaIcon", goCharIcon );
			goCharIcon = null;
			charIcon = null;
		}
	}
	//-------------------------------------------------------------
	// Private
	//-------------------------------------------------------------
	private void EventSelect( GameObject go )
	{
		// Reports only the id of the opponent last passed to Set.
		if( callback != null ) { callback( target.id ); }
	}

	private void onGetUnionData( UnionData data )
	{
		// Runs when the union request completes and shows the returned union name.
		goUnionRoot.SetActive( true );
		labelUnionName.text = data.name;
	}
}
