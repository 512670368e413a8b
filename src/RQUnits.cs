/// <summary>
/// RQ Unit Update Total Power Class
/// </summary>
public class RQUnitUpdateTotalPower : RQBase {
	/// <summary>
	/// Ids and powers go as two comma separated strings in the same order, e.g. "3,7" and "120,95".
	/// </summary>
	public string playerUnitIdArray = string.Empty;
	public string totalPowerArray = string.Empty;
	public RQUnitUpdateTotalPower() : base() { }
}

/// <summary>
/// RQ Unit Convert Fragment Class
/// </summary>
public class RQUnitConvertFragment : RQBase {
	public int player_unit_id = 0;
	public string item_effect_type = string.Empty;
	public int item_count = 0;
	public RQUnitConvertFragment() : base() { }
}
