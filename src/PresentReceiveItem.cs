/*
 * Serializable present records. PlayerPresent holds one present, and its creation time is a
 * PresentCreateDate object. PresentReceiveItem returns the received item and equipment as AddItem
 * values.
 */
using System;

[Serializable]
public class PlayerPresent
{
    public int id;
	public string title = string.Empty;
	public string caption = string.Empty;
	public int item_id;
	public int equipment_id;
	public int count;
	public int is_received;
	public string limit_time = string.Empty;
	/// <summary>
	/// An object with date and timezone parts, unlike the plain strings used for the other times.
	/// </summary>
	public PresentCreateDate created;
	public string received_time = string.Empty;
}
[Serializable]
public class PresentCreateDate
{
	public int timezone_type;
	public string date = string.Empty;
	public string timezone = string.Empty;
}

[Serializable]
public class PresentReceiveItem
{
	public AddItem item;
	public AddItem equipment;
}
