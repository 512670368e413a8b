/// <summary>
/// Plain data holder that pairs an integer item type with an AddItem payload.
/// </summary>
public class GetItemData
{
	public int ItemType;
	public AddItem Data;
}
