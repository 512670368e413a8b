/// <summary>
/// 処理内容
/// </summary>
public delegate void OnMsgBoxEvent();
