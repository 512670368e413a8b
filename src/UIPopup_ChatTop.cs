/*
 * Shows the chat popup: a row of room toggles, a recycled scroll list of messages, and an input
 * field with send, stamp and recipient buttons. Set picks the default room type from the chat room
 * table and starts coChatInitProcess. That coroutine fetches the room's messages, rebuilds the
 * list through coRefreshScroll and switches on the toggle of the current room. SetChatText turns
 * each message into one or two ChatTalkData rows in TalkList, which the scroll view reads back
 * through EventListUpdate. Sends and stamps go to ChatDataProcess.Instance.CurrentChatRoom, and
 * select_player_id holds the chosen Tell recipient until another is picked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


// ====== チャットトップ画面 ポップアップ ======
public class UIPopup_ChatTop : UIPopup
{
	// ====== 定数 ======
	// ====== インスペクタ設定 ======
	public UIToggle[] toggleMenu;
	public UILabel[] labelMenu;
	public UIButton btnClose;

	public UIButton	btnSend;
	public UIButton btnStamp;
	public UIButton btnChangeTarget;

	public UIInput inputChat;
	public UILabel labelInput;

	public UIRecycleScrollView scrollview;
	public UILabel labelTempText;
	public UILabel labelTell;

	public GameObject frontBG;

	/// <summary>
	/// Position of the input label as laid out in the editor; SetMenu moves the label right for the
	/// Tell room and back to this point for every other room.
	/// </summary>
	private Vector3 inputOriginPos;

	// ====== 内部変数 ======
	private int select_player_id;
	/// <summary>
	/// Stored by Set and called by onReplay with the id of a tapped replay row, just before the
	/// popup closes.
	/// </summary>
	private Action< int > cbReplay = null;
	/// <summary>
	/// Rows shown by the scroll view, one entry per row. A message can take two entries, so indices
	/// here do not match message indices. Cleared and refilled by coRefreshScroll.
	/// </summary>
	public List< ChatTalkData > TalkList = new List< ChatTalkData >();

	/// <summary>
	/// empty marks a filler row that follows a tall message or a stamp; replay rows carry replay_id
	/// and stamp rows carry stamp_id.
	/// </summary>
	public enum TalkType
	{
		empty = 0,
		talk,
		stamp,
		replay,
	}

	public class ChatTalkData
	{
		public string Message = null;
		public TalkType TalkType;
		public MessageList Data;
		public int stamp_id = 0;
		public int replay_id = 0;

		public ChatTalkData( string msg, TalkType type, MessageList data )
		{
			Message = msg;
			TalkType = type;
			Data = data;
		}
	}

	// ====== アクセサ ======
	private UIPanel scrollPanel = null;

	/// <summary>
	/// Every menu toggle shares EventMenu, which finds the clicked toggle's index by comparing
	/// GameObjects.
	/// </summary>
	void Awake()
	{
		// ボタンイベントの登録
		for( int i = 0; i < toggleMenu.Length; i++ )
		{
			toggleMenu[ i ].SetEventOnClick( EventMenu );
		}
		btnClose.SetEventOnClick( EventClose );
		btnChangeTarget.SetEventOnClick( EventChangeTarget );
		btnSend.SetEventOnClick( EventSend );
		btnStamp.SetEventOnClick( EventStamp );

		// 入力開始位置
		inputOriginPos = labelInput.transform.localPosition;

		GlobalUtils.SetUISound( gameObject );
		btnClose.SoundCancel();
	}

	/// <summary>
	/// Room type starts at 1 and is overwritten by each table row with is_default == 1, so with
	/// several flagged rows the last one enumerated wins.
	/// </summary>
	public void Set( Action< int > replayCB )
	{
		int roomtype = 1;
		foreach( var row in Singleton<TableManager>.Instance.chat_roomList.Data )
		{
			if( row.Value.is_default == 1 ) roomtype = row.Value.room_type;
		}
		btnChangeTarget.SetActive( roomtype == (int)ChatDataProcess.ChatRoomType.Tell );
		labelTell.SetActive( false );
		labelTell.text = string.Empty;

		// The user's own ID is passed as player_id here and from EventMenu.
		TransparentLoading.Process( true, coChatInitProcess( roomtype, AccountManager.Instance.UserID ) );

		UIPanel parentPanel = transform.GetComponent< UIPanel >();
		scrollPanel = scrollview.GetComponent< UIPanel >();
		// The scroll panel draws above the popup and frontBG above the scroll panel, so frontBG
		// can cover the list while coRefreshScroll rebuilds it.
		scrollPanel.depth = parentPanel.depth + 1;

		UIPanel frontPanel = frontBG.GetComponent< UIPanel >();
		frontPanel.depth = scrollPanel.depth + 1;

		// 表示隠し
		frontBG.SetActive( false );

		cbReplay = replayCB;
	}

	public override void OnExit()
	{
		if( scrollview != null ) scrollview.Destory();
	}

	private void EventMenu( GameObject go )
	{
		for( int i = 0; i < toggleMenu.Length; i++ )
		{
			if( toggleMenu[ i ].gameObject == go )
			{
				SetMenu( i, AccountManager.Instance.UserID );
				break;
			}
		}
	}

	private void SetMenu( int index, int player_id )
	{
		// index is a toggle position used directly as an index into ChatRoomList, whose names
		// coChatInitProcess writes onto the labels in the same order.
		int roomType = ChatDataProcess.Instance.ChatRoomList[ index ].room_type;

		// 内緒ボタンと表示
		btnChangeTarget.SetActive( roomType == (int)ChatDataProcess.ChatRoomType.Tell );
		if( roomType == (int)ChatDataProcess.ChatRoomType.Tell )
		{
			labelTell.SetActive( true );
			// 入力開始位置
			labelInput.transform.localPosition = new Vector3( inputOriginPos.x + 200f, inputOriginPos.y );
		}
		else 
		{
			labelTell.SetActive( false );
			labelInput.transform.localPosition = inputOriginPos;
		}

		TransparentLoading.Process( true, coChatInitProcess(
			roomType, player_id
		) );
	}

	private void EventClose( GameObject go )
	{
		ClosePopup();
	}
	private void EventChangeTarget( GameObject go )
	{
		var popup = MonoSingletonDontDestroyed< UIPopupManager >.Instance.ShowPopup< UIPopup_ChatDestinationList >( PopupType.ChatDestinationList );
		if( popup != null ) popup.Set( TalkList, onSelectTell );

	}
	private void EventSend( GameObject go )
	{
		// Empty input is ignored before emoji removal; text that becomes empty after removal is
		// ignored later by the length checks.
		if( inputChat.value.Length == 0 ) return;
		// 絵文字削除
		string text = GlobalUtils.RemoveEmoji( inputChat.value );
		if( ChatDataProcess.Instance.CurrentChatRoom.room_type == (int)ChatDataProcess.ChatRoomType.Tell )
		{
			// 内緒なので個別指定必要
			if( text.Length > 0 && select_player_id > 0 )
			{
				TransparentLoading.Process( true, APIRequest.Instance.coChatWrite(
						ChatDataProcess.Instance.CurrentChatRoom.room_type,
						select_player_id,
						text
					) );
			}
			else if( select_player_id == 0 ){
				MonoSingletonDontDestroyed< UIPopupManager >.Instance.ShowMsgBox( SystemString.Get( "msg_chat_no_select_target" ) );
			}
		}
		else
		{
			if( text.Length > 0 )
			{
				TransparentLoading.Process( true, APIRequest.Instance.coChatWrite(
					ChatDataProcess.Instance.CurrentChatRoom.room_type,
					0, // 内緒以外なので個別はいらない
					text
				) );
			}
		}
	}
	private void EventStamp( GameObject go )
	{
		var popup = MonoSingletonDontDestroyed< UIPopupManager >.Instance.ShowPopup< UIPopup_ChatStampSelect >( PopupType.ChatStamp );
		// The stamp popup gets scrollPanel, and onSendStamp is handed over to receive the chosen
		// stamp text.
		if( popup != null ) popup.Set( onSendStamp, scrollPanel );
	}
	/// <summary>
	/// Called by the scroll view with a row object and its TalkList index, so TalkList must match
	/// the row count given to scrollview.Init.
	/// </summary>
	private void EventListUpdate( GameObject go, int index )
	{
		UIScr_ChatList comp = go.GetComponent< UIScr_ChatList >();
		if( comp != null ) comp.Set( TalkList[ index ], onSelectTell, onReplay );
	}

	public void ResetInputText(){
		inputChat.value = string.Empty;
	}

	/// <summary>
	/// A message is a replay if IsReplayID returns 0 or more, otherwise a stamp if IsStampID does,
	/// otherwise plain text; replay wins when both match.
	/// </summary>
	public void SetChatText( MessageList data )
	{
		int stampID = ChatDataProcess.Instance.IsStampID( data.message );
		int replayID = ChatDataProcess.Instance.IsReplayID( data.message );
		if( stampID < 0 && replayID < 0 )
		{
			// 改行検査
			string message = GlobalUtils.GetUILabelWrappedJapaneseText( labelTempText, data.message );
			string[] buf = message.Split( '\n' );
			// One or two lines fit into a single row.
			if( buf.Length <= 2 )
			{
				ChatTalkData talk = new ChatTalkData( message, TalkType.talk, data );
				TalkList.Add( talk );
			}
			else if( buf.Length > 4 )
			{
				// 文字数制限
				string newMessage = string.Empty;
				for( int i = 0; i < 4; i++ )
				{
					// 最後以外は改行入れる
					newMessage += buf[ i ] + ( i + 1 >= 4 ? string.Empty : "\n" );
				}
				ChatTalkData talk = new ChatTalkData( newMessage, TalkType.talk, data );
				TalkList.Add( talk );

				// 空データ登録
				talk = new ChatTalkData( string.Empty, TalkType.empty, data );
				TalkList.Add( talk );
			}
			else
			{
				// Three or four lines are kept whole and are also followed by an empty filler row,
				// so they take two entries like the cut case.
				int i = 0;
				string newMessage = string.Empty;
				for( i = 0; i < buf.Length; i++ )
				{
					// 最後以外は改行入れる
					newMessage += buf[ i ] + ( i + 1 >= buf.Length ? string.Empty : "\n" );
				}
				ChatTalkData talk = new ChatTalkData( newMessage, TalkType.talk, data );
				TalkList.Add( talk );

				// 空データ登録
				talk = new ChatTalkData( string.Empty, TalkType.empty, data );
				TalkList.Add( talk );
			}
		}
		else if( replayID >= 0 )
		{
			// A replay takes a single entry with no text and no filler row.
			ChatTalkData talk = new ChatTalkData( string.Empty, TalkType.replay, data );

			talk.replay_id = replayID;
			TalkList.Add( talk );
		}
		else if( stampID >= 0 )
		{
			// A stamp is followed by a filler row, so it takes two entries.
			ChatTalkData talk = new ChatTalkData( string.Empty, TalkType.stamp, data );
			talk.stamp_id = stampID;
			TalkList.Add( talk );

			// 空データ登録
			talk = new ChatTalkData( string.Empty, TalkType.empty, data );
			TalkList.Add( talk );
		}
	}


	// ====== コルーチン ======

	private	IEnumerator	coChatInitProcess( int room_id, int player_id )
	{
		// room_id receives a room type from Set or SetMenu and is passed on unchanged as the
		// MessageList key in coRefreshScroll. The index request is awaited before the list and
		// labels are rebuilt from ChatDataProcess.
		yield return APIRequest.Instance.coChatIndex( room_id, player_id );

		yield return coRefreshScroll( room_id );

		// ======= 一旦OFFにする ======
		for( int i = 0; i < toggleMenu.Length; i++ ) toggleMenu[ i ].value = false;

		// The toggles were all cleared above; with no room list they stay off and the labels keep
		// their text. Otherwise only the toggle whose room type matches CurrentChatRoom is
		// switched on.
		if( ChatDataProcess.Instance.ChatRoomList == null ) yield break;
		for( int i = 0; i < ChatDataProcess.Instance.ChatRoomList.Count; i++ )
		{
			labelMenu[ i ].text = ChatDataProcess.Instance.ChatRoomList[ i ].name;
			if( ChatDataProcess.Instance.CurrentChatRoom.room_type == ChatDataProcess.Instance.ChatRoomList[ i ].room_type )
				toggleMenu[ i ].value = true;
		}
	}

	public IEnumerator coRefreshScroll( int room_id )
	{
		// Rebuilds from scratch: TalkList is emptied, then refilled in list order from the cached
		// messages under the given key.
		TalkList.Clear();
		List< MessageList > msgList = null;
		// With no messages cached for the room, TalkList stays empty and the scroll view is
		// rebuilt with no rows.
		if( !ChatDataProcess.Instance.MessageList.TryGetValue( room_id, out msgList ) ) msgList = new List< MessageList >();
		// 更新中は何もしない
		frontBG.SetActive( true );
		for( int i = 0; i < msgList.Count; i++ )
		{
			SetChatText( msgList[ i ] );
		}
		// The scroll view gets TalkList.Count rows, which can exceed the message count because of
		// the filler rows.
		scrollview.Init( "UI/Prefab/Scr_ChatList", TalkList.Count, EventListUpdate, false );
		scrollview.InitPosition( false );
		// スクロールを一番下に移す
		yield return new WaitForEndOfFrame();
		// Waits until the end of the frame so the rows created by Init are in place before the
		// view jumps to the bottom of the list.
		scrollview.scrollview.ResetPositionToBottom();
		// 表示復帰
		frontBG.SetActive( false );
	}

	private void onSendStamp( string stamptext )
	{
		// The recipient is select_player_id only in the Tell room and 0 everywhere else, matching
		// EventSend.
		int roomType = ChatDataProcess.Instance.CurrentChatRoom.room_type;
		TransparentLoading.Process( true, APIRequest.Instance.coChatWrite(
			roomType,
			roomType == (int)ChatDataProcess.ChatRoomType.Tell ? select_player_id : 0,
			stamptext
		) );
	}

	private void onSelectTell( int player_id, string player_name )
	{
		// Called from the destination list and from chat rows. It stores the recipient for later
		// sends and shows their name in labelTell.
		select_player_id = player_id;
		labelTell.text = SB.FormatStr( SystemString.Get( "label_chat_tell_to" ), player_name );
		// The menu index 3 passed on is taken to be the Tell room, so this works only while the
		// Tell room is the fourth entry.
		if( ChatDataProcess.Instance.CurrentChatRoom.room_type != (int)ChatDataProcess.ChatRoomType.Tell )
		{
			SetMenu( 3, AccountManager.Instance.UserID );
		}
	}

	private void onReplay( int id )
	{
		Debug.Log( SB.Str( "onReplay", id ) );
		// The replay id reaches whoever called Set; the popup then closes whether or not a
		// callback was given.
		if( cbReplay != null ) cbReplay( id );
		ClosePopup();
	}
}
