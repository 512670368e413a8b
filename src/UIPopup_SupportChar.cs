/*
 * Popup whose Set takes a UnitData but has an empty body.
 */
using UnityEngine;

public class UIPopup_SupportChar : UIPopup 
{
    public void Set(UnitData data)
	{
	}
}
