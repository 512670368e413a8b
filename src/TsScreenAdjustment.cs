/// <summary>
/// Screen scale of the Ts library: screen pixels per pixel of the UI's reference size, 1 when the
/// screen is not adjusted.
/// </summary>
public static class TsScreenAdjustment
{
	public static float screenAdjustmentRate = 1f;
}
