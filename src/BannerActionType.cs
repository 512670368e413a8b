/// <summary>
/// バナー動作タイプ
/// </summary>
public enum BannerActionType
{
	/// <summary>
	/// Only none exists. Other casted values compile but match no member.
	/// </summary>
	none = 0,
}
