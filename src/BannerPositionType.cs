/// <summary>
/// バナー設置場所タイプ
/// </summary>
public enum BannerPositionType
{
	/// <summary>
	/// Explicit values keep each stored number fixed if members are reordered.
	/// </summary>
	none = 0,
	myPage = 1,
	vipSpecialSet = 2,
	vipSpecialShopStone = 3,
}
