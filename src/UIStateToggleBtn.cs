/// <summary>
/// State indexes of a button-like UIStateToggle: 0 normal, 1 disabled.
/// </summary>
public class UIStateToggleBtn : UIStateToggle
{
	public enum STATE
	{
		Normal = 0,
		Disable,
	}
}
