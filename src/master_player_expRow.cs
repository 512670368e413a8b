/// <summary>
/// Row of five public int fields for player experience data, starting with id and threshold_exp.
/// </summary>
public class master_player_expRow : BaseTableRow
{
	public int id;
	public int threshold_exp;
	public int ap_limit;
	public int servant_limit;
    public int castle_repair;
}
