/*
 * Shows an unlock notice: Set with a name turns the background on and formats the message, turning
 * written \n sequences into line breaks, while Set with no argument only hides the background.
 */
using UnityEngine;

public class UIPopup_ContentRelease : UIPopup
{
	public UILabel labelText;
	public GameObject goBG;

	public void Set(string contentText)
	{
		goBG.SetActive(true);
		var text = SB.FormatStr(SystemString.Get("label_unlock_text"), contentText);
		labelText.text = text.Replace("\\n", "\n");
	}

	public void Set()
	{
		goBG.SetActive(false);
	}
}
