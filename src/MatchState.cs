/// <summary>
/// マッチの状態
/// </summary>
enum MatchState : int
{
	/// <summary>
	/// 3 equals HasSymbol | HasMatch, though no [Flags] attribute is declared.
	/// </summary>
	HasSymbol = 1,
	HasMatch = 2,
	HasSymbolAndMatch = 3,
}
