/// <summary>
/// メンテタイプ
/// </summary>
public enum InspectionType
{
	/// <summary>
	/// Explicit values keep unit at 0 and facility at 1 regardless of order.
	/// </summary>
	unit = 0,
	facility = 1,
}
