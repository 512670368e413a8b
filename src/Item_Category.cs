/// <summary>
/// アイテムカテゴリー
/// </summary>
public enum Item_Category{
	/// <summary>
	/// Values are implicit from token = 0, with soul_fragment at 5. Inserting a member renumbers
	/// those after it.
	/// </summary>
	token,					// トークン
	player_parameter,		// プレイヤーパラメータ
	use_item,				// 使用アイテム
	box_item,				// BOXアイテム
	unit_enhancement,		// エンチャントアイテム
	soul_fragment,			// 魂の欠片アイテム
}
