/*
 * Shows a tutorial message, turning literal "\n" sequences into line breaks, then closes itself
 * after three seconds.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class UIPopup_TutorialEvent01 : UIPopup {

    public UILabel labelText;

    public void Set(string imgFilename, string str)
    {
        labelText.text = str.Replace("\\n", "\n");
        StartCoroutine(coStartPopup());
    }

	public void Set(string str)
	{
		labelText.text = str.Replace("\\n", "\n");
		StartCoroutine(coStartPopup());
	}

    /// <summary>
    /// Each Set call starts its own timer.
    /// </summary>
    IEnumerator coStartPopup()
    {
        yield return new WaitForSeconds(3.0f);
        ClosePopup(false);
    }
}
