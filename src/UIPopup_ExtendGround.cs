/*
 * Plays a field-open sound when Set is called, then a coroutine waits 4.5 seconds and closes the
 * popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopup_ExtendGround : UIPopup
{
	public void Set()
	{
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play( "field_open_game_start" );
		StartCoroutine( coStartPopup() );
	}

	IEnumerator coStartPopup()
	{
		yield return new WaitForSeconds( 4.5f );
		ClosePopup();
	}
}
