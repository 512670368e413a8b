/// <summary>
/// Holds per-stat growth rates for a unit grade; each rate defaults to 1, each minimum to 0.
/// </summary>
public class UnitGradeGrowthData
{
	public float healthMinimumGrowthRate;
	public float healthGrowthRate = 1f;

	public float strengthMinimumGrowthRate;
	public float strengthGrowthRate = 1f;

	public float intelligenceMinimumGrowthRate;
	public float intelligenceGrowthRate = 1f;

	public float agilityMinimumGrowthRate;
	public float agilityGrowthRate = 1f;
}
