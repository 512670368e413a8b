/*
 * Base for hit actions: a target group index, a damage factor, and hit data assigned at runtime
 * rather than serialized.
 */
using UnityEngine;

[HideTimelineAction]
public class HitBaseAction : TimelineAction
{
	public int GroupIndex = 1;

	public float DamageFactor = 1f;

	[System.NonSerialized]
	public BattleActor.HitData HitData;
}
