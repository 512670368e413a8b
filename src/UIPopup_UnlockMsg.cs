/*
 * Set with text shows the background and a formatted unlock message; Set without arguments hides
 * the background.
 */
using UnityEngine;


public class UIPopup_UnlockMsg : UIPopup
{
	public UILabel	labelText;
	public GameObject	goBG;

	
	public void Set(string contentText) 
	{
		goBG.SetActive(true);
		labelText.text = SB.FormatStr(SystemString.Get("label_unlock_text"), contentText);
	}

	public void Set() 
	{
		goBG.SetActive(false);
	}
}
