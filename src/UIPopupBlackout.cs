/*
 * Popup that reports Blackout as its animation type, which also makes useFadeAnimation true.
 */
using UnityEngine;

public class UIPopupBlackout : UIPopup 
{
	public override PopupAnimateType animType
	{
		get{ return PopupAnimateType.Blackout; }
	}
}
