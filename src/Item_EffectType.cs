/// <summary>
/// アイテムエフェクトタイプ
/// </summary>
public enum Item_EffectType
{
	/// <summary>
	/// Numbers are explicit and contiguous from 0 to 21. Appending a new effect as 22 leaves every
	/// existing value unchanged.
	/// </summary>
	dark_matter = 0,				// ダークマター
	action_point = 1,				// 行動力
	colosseo_coin = 2,				// 闘技場コイン
	game_coin = 3,					// ゲームコイン
	platform_coin = 4,				// PFコイン
	union_coin = 5,					// ユニオンコイン
	cave_coin = 6,					// 鉱山コイン
	elixir = 7,						// 無色の魔力（ユニットレベルアップ）
	unit_exp_increase = 8,			// 経験値上昇
	ability_common_material = 9,	// 特技アップ素材（共通）
	ability_discrete_material = 10,	// 特技アップ素材（属性）
	manna_material = 11,			// 神性素材
	unit_fragment = 12,				// ユニット欠片
	same_grade_fragment = 13,		// ユニット欠片（同じレア度が確定で入る）
	same_class_fragment = 14,		// ユニット欠片（同じクラスが確定で入る）
	all_around_fragment = 15,		// ユニット欠片（全員）
	random_box = 16,				// ランダムボックス
	select_box = 17,				// セレクトボックス
	suitable_box = 18,				// 適正ボックス
	skill_level_up_material = 19,	// スキルレベルアップ素材
	ra_level_up_material = 20,		// RAレベルアップ素材
	paid_pf_coin = 21,				// Mデスティニーチャージコイン
}
