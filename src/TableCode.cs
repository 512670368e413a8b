
/// <summary>
/// Codes the master and server data use in their int columns.
/// </summary>
public static class TableCode
{
	/// <summary>Yes/no flags such as is_master: 1 is yes.</summary>
	public static class YesNo
	{
		public const int YES = 1;
	}
}
