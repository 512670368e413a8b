public enum ContentType : int{
	/// <summary>
	/// Only tutorial is pinned to 0. The rest count up in order, so gacha_featured is 30, and an
	/// inserted member renumbers everything after it.
	/// </summary>
	tutorial = 0,	// チュートリアル
	//---------- 施設系 ----------
	mining,				// 採掘
	fund,				// 基金
	darkmatter,			// ダークマター
	alchemy,			// 錬金
	//---------- ユニット系 ----------
	unit,				// 召喚
	unit_level,			// レベル
	unit_skill,			// スキル
	unit_power,			// P.R.
	unit_grade,			// 潜在バースト
	unit_equipment,		// 装備
	unit_equipment_limit,// 装備稀少度更新
	//---------- その他 ----------
	mission,			// ミッション
	present,			// プレゼントボックス
	shop,				// アイテムショップ
	special_shop,		// 魔装ショップ
	gacha,				// ガチャ
	colosseo,			// 闘技場
	ranking,			// ランキング
	main_quest,			// 通常クエスト
	limited_quest,		// リミテッドクエスト
	unit_quest,			// ユニットクエスト
	event_quest,		// イベントクエスト
	support,			// 支援機能
	sweep,				// クエスト掃討
	chat,				// チャット
	sweep_unit,			// ユニット掃討
	sweep_limited,		// リミテッド掃討
	sweep_event,		// イベント掃討
	gacha_pickup,		// PickUPガチャ
	gacha_featured,		// 絆ガチャ
}
