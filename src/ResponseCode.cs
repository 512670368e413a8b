/// <summary>
/// Codes of ResponseHeader.code: 0 success, 1 maintenance (ResponseHeader.maintenance then tells
/// the schedule); any other value is an error code (server_error table).
/// </summary>
public enum RESPONSE_CODE
{
	OK = 0,
	Maintenance = 1,
}

/// <summary>
/// What APIRequest.CheckMaintenance returns.
/// </summary>
public static class GetResponseError
{
	public static class Type
	{
		public const int None = (int)RESPONSE_CODE.OK;
		public const int ErrorMaintenance = (int)RESPONSE_CODE.Maintenance;
	}
}
