/// <summary>
/// ミッションの報酬(ユニットかアイテム)
/// </summary>
public enum MissionContentsType:int{
	/// <summary>
	/// Explicit values. item is 0, which is also what an unset field holds.
	/// </summary>
	item = 0,			// アイテム
	unit = 1,			// ユニット
	player_exp = 2,		// プレイヤー経験値
}
