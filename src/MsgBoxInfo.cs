/// <summary>
/// メッセージボックス情報
/// </summary>
public struct MsgBoxInfo {
	/// <summary>
	/// A default instance has the OK button type, null texts and handlers, and no close button.
	/// </summary>
	public MsgBoxButtonType	buttonType;	// ボタンタイプ
	public string			m_title;	// タイトル
	public string			m_msg;		// メッセージ
	public string			m_desc;		// エラー原因とか潰できた場合に表記する内容
	public string			m_btn1;		// 1のボタンの名前
	public string			m_btn2;		// 2のボタンの名前
	public OnMsgBoxEvent	m_event1;	// 1のボタンを押した時に反応するメソッド
	public OnMsgBoxEvent	m_event2;	// 2のボタンを押した時に反応するメソッド
	public bool				m_useCloseBtn;//閉じるボタンを表示するか，表示はしない,デフォルトはfalse
};
