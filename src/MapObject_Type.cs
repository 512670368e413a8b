/// <summary>
/// マップオブジェクトの種類
/// </summary>
public enum MapObject_Type : int
{
	/// <summary>
	/// Only residence is defined, and 0 is also the default value.
	/// </summary>
	residence = 0,	// 住宅地
};
