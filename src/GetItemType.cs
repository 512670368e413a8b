/// <summary>
/// アイテムの獲得経路
/// </summary>
public enum GetItemType:byte{
	/// <summary>
	/// Byte-backed. Present is 0, so an unset value reads as Present.
	/// </summary>
	Present,	// プレゼント
	Box,		// ボックス
	Special,	// 魔装みたいなやつ
	Buy,		// 買ったやつ
	Gacha,		// ガチャ
}
