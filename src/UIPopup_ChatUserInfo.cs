/*
 * Shows a chat user's name, level, last login time and character icon, and lets the viewer choose
 * that user as a Tell recipient. Set stores the player ID, unit ID and callback, then coUserInfo
 * requests the player's data. onGetPlayerData fills the labels and takes an icon object from
 * UIPool, which Release returns to the pool on exit. EventTell passes the player ID and the loaded
 * name to the callback unless the player is the viewer.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

// ====== チャットユーザー情報画面 ポップアップ ======
public class UIPopup_ChatUserInfo : UIPopup
{
	// ====== インスペクタ設定 ======
	public UIButton btnClose;
	public Transform tsmCharIcon;
	private CharIcon charIcon;
	private GameObject goCharIcon;
	public UILabel labelName;
	public UILabel labelLevel;
	public UILabel labelRecentLogin;

	public UIButton btnProfile;
	public UIButton btnTell;
	public UIButton btnMute;

	// ====== 内部変数 ======
	private int unitId;
	private int playerId;
	private Action< int, string > callback;
	/// <summary>
	/// Filled by onGetPlayerData; it stays empty if Tell is pressed before the data arrives.
	/// </summary>
	private string playerName = string.Empty;

	// ====== シンプルメソッド ======

	void Awake()
	{
		btnClose.SetEventOnClick( EventClose );
		btnTell.SetEventOnClick( EventTell );

		GlobalUtils.SetUISound( gameObject );
		btnClose.SoundCancel();
	}

	public void Set( int player_id, int unit_id, Action< int, string > cb )
	{
		unitId = unit_id;
		playerId = player_id;

		TransparentLoading.Process( true, coUserInfo( player_id ) );

		callback = cb;
	}

	public override void OnExit()
	{
		Release();
	}

	// ====== イベント ======
	private void EventClose( GameObject go )
	{
		ClosePopup();
	}

	// ======== メソッド ========
	private void Release()
	{
		if( goCharIcon != null )
		{
			// Returned under the same prefab path it was taken with in onGetPlayerData. The
			// references are cleared so that a second Release does nothing.
			UIPool.Instance.Return( "UI/Prefab/Ico_CharaIcon", goCharIcon );
			goCharIcon = null;
			charIcon = null;
		}
	}

	// ====== コルーチン ======
	IEnumerator coUserInfo( int player_id )
	{
		yield return APIRequest.Instance.coPlayerGetPlayerObjects(
			SB.Str( player_id ),
			onGetPlayerData );
	}

	// ======= コールバック ========
	private void onGetPlayerData( List< PlayerData > list ){
		// If no data comes back for the ID, the popup closes without filling anything.
		if( list.Count == 0 )
		{
			ClosePopup();
			return;
		}
		labelName.text = playerName = list[ 0 ].name;
		labelLevel.text = SB.Str( list[ 0 ].level );

		// ログイン時間
		DateTime cast = DateTime.Parse( list[ 0 ].last_play_time );
		// Elapsed time is server time minus the parsed last play time; DateTime.Parse on the line
		// above throws if that string cannot be parsed.
		DateTime now = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
		TimeSpan diff =  now - cast;
		// Under one hour shows the logged-in message. From 1 to 23 hours shows the hours (3h20m
		// gives 3). From 1 to 9 days shows the days (30 hours gives 1). Ten days or more always
		// shows 10.
		if( diff.Days == 0 && diff.Hours < 1 ) labelRecentLogin.text = SystemString.Get( "msg_login_ing" );
		else if( diff.Days < 1 && diff.Hours >= 1 ) labelRecentLogin.text = SB.FormatStr( SystemString.Get( "msg_login_hour_ago" ), diff.Hours );
		else if( diff.Days < 10 ) labelRecentLogin.text = SB.FormatStr( SystemString.Get( "msg_login_day_ago01" ), diff.Days );
		else labelRecentLogin.text = SB.FormatStr( SystemString.Get( "msg_login_day_ago02" ), 10 );

		// アイコン
		goCharIcon = UIPool.Instance.GetGameObject( "UI/Prefab/Ico_CharaIcon", tsmCharIcon );
		charIcon = goCharIcon.GetComponent< CharIcon >();

		// The icon comes from the unit table row for the unit ID given to Set; with no row, the
		// pooled icon is left as the pool gave it.
		master_unitRow unitmData = Singleton< TableManager >.Instance.unitList.GetRow( unitId );
		if( unitmData != null ) charIcon.Set( unitmData );
	}

	// ====== ボタンイベント ======
	private void EventTell( GameObject go )
	{
		// Choosing one's own ID shows an error instead of calling back; the popup closes in both
		// cases.
		if( AccountManager.Instance.UserID == playerId )
		{
			// 自分自身には出来ない
			MonoSingletonDontDestroyed< UIPopupManager >.Instance.ShowMsgBox( SystemString.Get( "error_chat_myself" ) );
		}
		else if( callback != null ) callback( playerId, playerName );

		ClosePopup();
	}
}
