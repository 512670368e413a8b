/*
 * Popup holding a set of tip objects; Set does nothing yet.
 */
using UnityEngine;

public class UIPopup_Tip : UIPopup
{
    public GameObject[] goTip;

    public void Set()
    {
    }
}
