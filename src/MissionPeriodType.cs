/// <summary>
/// ミッションの期間
/// </summary>
public enum MissionPeriodType:int{
	/// <summary>
	/// Explicit values 0 to 8, so reordering members never changes a number.
	/// </summary>
	daily = 0,				// デイリー
	weekly = 1,				// ウィークリー
	monthly = 2,			// マンスリー
	persistently = 3,		// 常設
	event_mission = 4,		// イベント
	history = 5,			// 歴史書
	gacha = 6,				// ガチャ
	fund_level_bonus = 7,	// 基金レベルボーナス
	all_dl = 8,				// 全員DL
}
