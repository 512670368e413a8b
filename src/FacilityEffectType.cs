/// <summary>
/// フェイシリエフェクトタイプ
/// </summary>
public enum FacilityEffectType
{
	/// <summary>
	/// Explicit numbers stay fixed even if members are reordered or inserted.
	/// </summary>
	contents_unlock = 0,	// アンロック効果
	production = 1,			// 増産効果
	storage = 2,			// 蓄積効果
	unit_status_buff = 3,	// キャラステータスバフ効果
	max_value_up = 4,		// 上限値UP効果
}
