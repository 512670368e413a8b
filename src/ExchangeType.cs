/// <summary>
/// Byte-backed with implicit values: Gold 0, AP 1, AP_Lack 2.
/// </summary>
public enum ExchangeType:byte{
	Gold,		// 購入可能
	AP,			// AP減算で購入
	AP_Lack		// AP不足
}
