/*
 * Shows one PvP battle record in a recycled scroll list and forwards share, replay and rematch
 * requests for that record to callbacks. Awake wires the three buttons once. Set stores the record
 * and callbacks, takes a character icon from the pool, and fills the labels, the win or loss
 * toggle, the background and whether retry is enabled. Replay asks for confirmation, and sharing
 * is blocked while chat is locked, before the matching callback receives the stored record.
 * OnReleaseUIResources gives the pooled icon back, and Set calls it first when the row already
 * holds one.
 */
using UnityEngine;
using System;

/// <summary>
/// PvP対戦記録アイテム
/// </summary>
public class UIScr_PvPBattleHistory : UIRecycleScrollItem
{
	public Transform tsmUnitIcon;			// ユニットアイコン
	public UILabel labelUserName;			// 名前
	public UILabel labelUserLevel;			// Lv
	public UILabel labelRank;				// 順位
	public UILabel labelTotalPower;			// 総合力
	public GameObject goBG;					// BG
	public UIStateToggle toggleResult;		// 勝敗
	public UIButton btnShare;				// 自慢する
	public UIButton btnReplay;				// リプレイ
	public UIButton btnRetry;				// リトライ

	/// <summary>
	/// Pooled character icon and its component; both are null after release.
	/// </summary>
	private GameObject goCharIcon;
	private CharIcon charIcon;

	private Action<ColosseoPersonalRecord> share_callback;
	private Action<ColosseoPersonalRecord> replay_callback;
	private Action<ColosseoPersonalRecord> rematch_callback;
	private ColosseoPersonalRecord data;

	//-------------------------------------------------------------
	// MonoBehaviour
	//-------------------------------------------------------------
	void Awake()
	{
		btnShare.SetEventOnClick( EventShare );
		btnReplay.SetEventOnClick( EventReplay );
		btnRetry.SetEventOnClick( EventRetry );
		GlobalUtils.SetUISound( this.gameObject );
	}
	//-------------------------------------------------------------
	// Public
	//-------------------------------------------------------------
	public void Set( ColosseoPersonalRecord record, bool bgType, Action<ColosseoPersonalRecord> cbShare, Action<ColosseoPersonalRecord> cbReplay, Action<ColosseoPersonalRecord> cbRematch )
	{
		data = record;
		// アイコンセット
		if( goCharIcon != null )
		{
			// A reused row returns its old icon to the pool before taking a new one.
			OnReleaseUIResources();
		}
		goCharIcon = UIPool.Instance.GetGameObject( "UI/Prefab/Ico_CharaIcon", tsmUnitIcon );
		charIcon = goCharIcon.GetComponent<CharIcon>();
		// The representative unit comes from the unit table; if no row matches, the icon is left
		// unset but is still resized to 0.65.
		master_unitRow unit = Singleton<TableManager>.Instance.unitList.GetRow( record.target_recommend_unit_id );
		if( unit != null )
		{
			charIcon.Set( unit );
		}
		charIcon.SetSize( 0.65f );

		// 基本情報セット
		labelUserName.text = record.target_player_name;
		labelUserLevel.text = SB.FormatStr( SystemString.Get( "pvp_level_text" ), record.target_player_level );
		labelRank.text = SB.Str( record.target_player_rank );
		labelTotalPower.text = SB.Str( record.target_player_total_power );

		// フィルタセット  0==負け  1==勝ち
		bool isWin = (record.status == 1) ? true : false;
		// Only status 1 counts as a win and gives toggle state 0; any other status, e.g. 0 or 2,
		// gives state 1.
		toggleResult.SetToggleState( isWin ? 0 : 1 );
		// bgタイプセット  true==白  false==黒
		goBG.SetActive( bgType == true );

		// ボタン有効無効セット
		if( isWin == true )
		{
			// Rematch is offered only after a loss; both the visual state and isEnabled are set,
			// so after a win the button looks and acts disabled.
			btnRetry.SetState( UIButtonColor.State.Disabled, false );
			btnRetry.isEnabled = false;
		}
		else
		{
			btnRetry.SetState( UIButtonColor.State.Normal, false );
			btnRetry.isEnabled = true;
		}

		// コールバック登録
		share_callback = cbShare;
		replay_callback = cbReplay;
		rematch_callback = cbRematch;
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
	private void EventShare( GameObject go )
	{
		// チャット自粛チェック
		int lockTime = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent( GD.ContentType.toStr( ContentType.chat ) );
		// A positive lock time means chat is restricted; the player sees that time in a message
		// and no share dialog opens.
		if( lockTime > 0 )
		{
			UIPopupManager.Instance.ShowMsgBox( SB.FormatStr( SystemString.Get( "label_lock_chat_msg" ), lockTime ) );
			return;
		}

		MsgBoxInfo info = new MsgBoxInfo();
		info.buttonType = MsgBoxButtonType.YesNo;
		info.m_title = SystemString.Get( "msg_battle_share_title" );
		info.m_msg = SystemString.Get( "msg_battle_share_contents" );
		info.m_btn1 = SystemString.Get( "word_share_all" );
		info.m_btn2 = SystemString.Get( "word_cancel" );
		// The first button runs onShareAll, which reaches the share callback; the second runs
		// onShareUnion.
		info.m_event1 = onShareAll;
		info.m_event2 = onShareUnion;
		info.m_useCloseBtn = true;
		UIPopupManager.Instance.ShowMsgBox( info );
	}

	private void EventReplay( GameObject go )
	{
		// The confirmation names the opponent, and the replay callback runs only from onReplayOk
		// when the player accepts.
		UIPopupManager.Instance.ShowMsgBox( SB.FormatStr( SystemString.Get( "msg_ranker_replay_confirm" ), data.target_player_name ), onReplayOk, null, true );
	}

	private void onReplayOk()
	{
		if( replay_callback != null ) { replay_callback( data ); }
	}

	private void EventRetry( GameObject go )
	{
		// Retry has no confirmation; Set disables this button after a win.
		if( rematch_callback != null ) { rematch_callback( data ); }
	}

	private void onShareUnion()
	{
		Debug.Log( "onShareUnion" );
	}

	private void onShareAll()
	{
		Debug.Log( "onShareAll" );
		if( share_callback != null ){ share_callback( data ); }
	}
}
