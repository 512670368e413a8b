namespace pc2unity_20
{
	/// <summary>
	/// How PointCachePlayer moves through its frames. Manually leaves Frame where it is set.
	/// </summary>
	public enum PlaybackTypeEnum
	{
		Loop,
		PingPong,
		Manually
	}

	/// <summary>
	/// Number of AO rays per polygon: Lowest 7, Low 26, Medium 46, Hight 91, Ultra 126.
	/// </summary>
	public enum AOQualityEnum
	{
		Lowest,
		Low,
		Medium,
		Hight,
		Ultra
	}

	/// <summary>
	/// obj_settings takes the smoothing groups from the "s" lines of the OBJ file.
	/// </summary>
	public enum SmoothingGroupImportModeEnum
	{
		obj_settings
	}
}
