/*
 * Finds the caster's child named TargetObject and sets its active state, finishing in its first
 * step; if the child is missing, nothing happens.
 */
using UnityEngine;
using System.Collections;

public class SetActiveAction : TimelineAction
{
	[TimelineCasterObject]
	public string TargetObject;
	public bool Active;

	public override System.Collections.IEnumerator OnBeginAction(float time)
	{
		var target = timeline.Caster.gameObject.FindByNameRecursively(TargetObject);
		if (target != null)
		{
			target.SetActive(Active);
		}
		yield break;
	}
}
