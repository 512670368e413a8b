/*
 * Shows a character icon and talk text, and Release hands its own GameObject back to the owner's
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class InspectionChar : MonoBehaviour
{
	public UISprite sprImg;

	public UILabel labelTalk;

	private int Index;

	private Action<GameObject> callback;

	public IEnumerator SetAsync(int unit_id, string text, Action<GameObject> cb)
	{
		yield return ItemIconManager.SetCharIconAsync(sprImg, unit_id, false);
		labelTalk.text = text;
		callback = cb;
	}

	public void Release()
	{
		if (callback != null)
		{
			callback(base.gameObject);
		}
	}
}
