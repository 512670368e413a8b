/*
 * Once Set starts it, the battle start popup stays up for two seconds and then closes.
 */
using System.Collections;
using UnityEngine;

public class UIPopup_BattleStart : UIPopup
{

	public void Set()
	{
		StartCoroutine( coStartBattleStart() );
	}

	private IEnumerator coStartBattleStart()
	{
		yield return new WaitForSeconds(2.0f);

		ClosePopup(false);
	}
}
