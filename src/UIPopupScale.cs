/*
 * Popup that reports Scale animation and applies each scale value to every transform in
 * tsmScaleList.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopupScale : UIPopup 
{
    public List<Transform> tsmScaleList;

    public override PopupAnimateType animType
    {
        get { return PopupAnimateType.Scale; }
    }

	public override void SetPopupScale(float scale)
	{
        if (null != tsmScaleList)
        {
            for (int i = 0; i < tsmScaleList.Count; ++i)
            {
                // Only x and y follow the scale value; z stays 1.
                tsmScaleList[i].localScale = new Vector3(scale, scale, 1);
            }
        }
	}
}
