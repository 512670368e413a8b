/*
 * Shows a player level-up. Set writes the previous and new level, max AP, the recovery text and
 * the unlock text, and sends a token through SendAdjustEvent for milestone levels. It also starts
 * a two-second timer; allowSkip, shared between that coroutine and the background click handler,
 * keeps clicks from closing the popup until the timer ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_PlayerLvup : UIPopup
{
	public UIWidget widgetBG;

	public UILabel labelPrevLevel;
	public UILabel labelNextLevel;
	public UILabel labelMaxAP;
	public UILabel labelRecoveryAP;
	public UILabel labelUnlockContent;

	/// <summary>
	/// False until coAllowClose finishes, so background clicks in the first two seconds after Set
	/// do nothing.
	/// </summary>
	bool allowSkip = false;

	// Use this for initialization
	void Start () {
	
		widgetBG.SetEventOnClick(EventClose);
	}

	public void Set(int prevLv, int nextLv, int maxap)
	{
		// Reset on every Set, so each new display starts closed to clicks.
		allowSkip = false;

		labelPrevLevel.text = SB.FormatStr (SystemString.Get("label_lv"),prevLv);
		labelNextLevel.text = SB.FormatStr (SystemString.Get("label_lv"),nextLv);
		labelMaxAP.text = SB.Str (maxap);
		labelRecoveryAP.text = SB.FormatStr(SystemString.Get("label_recovery_ap"), maxap);

		labelUnlockContent.text = MonoSingleton<ContentsDataProcess>.Instance.GetContentUnlockString();

		// WaitForSeconds uses scaled time, so with a time scale of 0 the popup never becomes
		// closable.
		StartCoroutine (coAllowClose ());

		AdjustProcess(nextLv);
	}

	IEnumerator coAllowClose()
	{
		yield return new WaitForSeconds(2f);

		allowSkip = true;
	}

	void EventClose(GameObject go)
	{
		if(allowSkip == false) return;
		ClosePopup();
	}

	/// <summary>
	/// Only levels 5 to 30 in steps of 5, and 40 to 100 in steps of 10, send a token; level 35, for
	/// example, sends nothing.
	/// </summary>
	void AdjustProcess(int level)
	{
		switch(level)
		{
		case 5:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV5");
			break;
		case 10:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV10");
			break;
		case 15:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV15");
			break;
		case 20:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV20");
			break;
		case 25:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV25");
			break;
		case 30:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV30");
			break;
		case 40:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV40");
			break;
		case 50:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV50");
			break;
		case 60:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV60");
			break;
		case 70:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV70");
			break;
		case 80:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV80");
			break;
		case 90:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV90");
			break;
		case 100:
			Singleton<GlobalUtils>.Instance.SendAdjustEvent ("ADJUST_EVENT_TOKEN_LV100");
			break;
		}
	}

}
