/// <summary>
/// ポップアニメーションの種類
/// </summary>
public enum PopupAnimateType
{
	/// <summary>
	/// None is 0, so an unset value means no animation.
	/// </summary>
	None,	// アニメなし
	Scale,	// 拡縮
	Blackout,	// 暗転
}
