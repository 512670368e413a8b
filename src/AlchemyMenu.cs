/// <summary>
/// 錬金メニュー
/// </summary>
public enum AlchemyMenu : byte {
	Daily,
	Level,
	DarkMatter,
	Super,
	/// <summary>
	/// End equals the menu count (4). New menus go before it.
	/// </summary>
	End,
}
