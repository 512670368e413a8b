/// <summary>
/// The slider of the quantity pickers (item use, grade-up exchange); works as UISlider.
/// </summary>
public class UIPaddingSlider : UISlider
{
}
