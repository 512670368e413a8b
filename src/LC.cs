
/// <summary>
/// Keys of the system string table, for SystemString.Get.
/// </summary>
public static class LC
{
	public static class Id
	{
		public const string label_need_material_elixir = "label_need_material_elixir";
		public const string label_today_remain_count = "label_today_remain_count";
		public const string msg_notenough_queststart = "msg_notenough_queststart";
		public const string text_mission_progress = "text_mission_progress";
		public const string word_go = "word_go";
		public const string word_reception = "word_reception";
	}
}
