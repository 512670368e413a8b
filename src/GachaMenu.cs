/// <summary>
/// ガチャメニュー
/// </summary>
public enum GachaMenu:int{
	/// <summary>
	/// Values are implicit, running from cash 0 to auction 3, so member order matters.
	/// </summary>
	cash,
	gold,
	pickup,
	auction,
}
