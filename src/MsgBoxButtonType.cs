/// <summary>
/// ボタンタイプ
/// </summary>
public enum MsgBoxButtonType {
	/// <summary>
	/// OK is 0, so a default MsgBoxInfo uses the OK button type.
	/// </summary>
	OK,			// OKのボタンが表示される
	YesNo,		// YesNoのボタンが表示される
	OkCancel,	// OkCancelのボタンが表示される
	Apply,		// ボタンなしを表示する
	TwoButtons,	// ユーザー設定用のボタン②を二個表示する
};
