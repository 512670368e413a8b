/*
 * Announces a castle repair step with a sound, then closes itself five seconds after Set starts
 * its timer coroutine.
 */
using UnityEngine;
using System.Collections;

public class UIPopup_RepairCastle : UIPopup
{
	public UILabel labelStep;

	public void Set( int step )
	{
		labelStep.text = SB.FormatStr(SystemString.Get("label_repair_step"), step);

		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("devel_castle_game_start");

		StartCoroutine(coStartPopup());
	}

	IEnumerator coStartPopup()
	{
		yield return new WaitForSeconds(5f);
		ClosePopup();
	}
}
