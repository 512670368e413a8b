/*
 * Popup that closes itself 4.5 seconds after Set starts its timer coroutine.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_AppearContinent : UIPopup {

	public void Set()
	{
		StartCoroutine(coStartPopup());
	}

	System.Collections.IEnumerator coStartPopup()
	{
		yield return new WaitForSeconds(4.5f);
		ClosePopup(false);
	}
}
