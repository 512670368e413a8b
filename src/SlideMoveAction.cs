/*
 * Dashes the caster to each target of its group in turn, then optionally slides it back to where
 * it started. Each dash starts where the previous one ended. After each dash it shows a hit effect
 * and plays a sound at that target. HitData is applied once, after all dashes.
 */
using UnityEngine;
using System.Collections;

public class SlideMoveAction : HitBaseAction
{
	public enum ReturnType
	{
		None,
		Return,
		ReturnWithRotate,
	}

	public float MoveDelay;
	public float FirstMoveTime = 0.2f;
	public float MoveTime = 0.1f;
	/// <summary>
	/// The default curve leaves 0 with slope 1 and flattens into 1, so each dash eases out.
	/// </summary>
	public AnimationCurve MoveCurve = new AnimationCurve(
		new Keyframe(0f, 0f, 0f, 1f),
		new Keyframe(1f, 1f));
	/// <summary>
	/// Shifts each stop along the approach direction: a positive value overshoots past the target
	/// and a negative one stops short.
	/// </summary>
	public float MoveOffset;
	[TimelineCasterClip]
	public string ClipName;
	public float EndMoveTime = 0.2f;
	public GameObject HitEffect;
	public AudioClip HitAudioClip;
	[TimelineCasterClip]
	public string EndClipName;
	public AnimationCurve EndMoveCurve = new AnimationCurve(
		new Keyframe(0f, 0f, 0f, 1f),
		new Keyframe(1f, 1f));
	/// <summary>
	/// Return restores the starting rotation before sliding back; ReturnWithRotate faces the start
	/// point instead.
	/// </summary>
	public ReturnType Return = ReturnType.Return;
	[TimelineCasterObject]
	public string TargetObject;

	public override IEnumerator OnBeginAction(float time)
	{
		var startPosition = timeline.Caster.transform.position;
		var startAngle = timeline.Caster.transform.rotation;
		var enemies = timeline.Targets.GroupIndex(GroupIndex);
		var enemyPositions = enemies.Positions();
		var enemyTargetPositions = enemies.Positions(TargetObject);
		for (var i = 0; i < enemyPositions.Length; i++)
		{
			var targetPosition = enemyPositions[i];
			var previousPosition = timeline.Caster.transform.position;
			if (MoveOffset != 0)
			{
				// For example, a caster at the origin, an enemy at (4,0,3) and MoveOffset -1 give
				// the direction (0.8,0,0.6) and a stop at (3.2,0,2.4).
				targetPosition += (enemyPositions[i] - previousPosition).normalized * MoveOffset;
			}
			timeline.Caster.transform.LookAt(enemyPositions[i]);
			if (!string.IsNullOrEmpty(ClipName))
			{
				var caster = timeline.Caster.GetComponentInChildren<Animation>();
				if (caster != null)
				{
					// Stopping first restarts the clip from its beginning even if it is already
					// playing.
					caster.Stop();
					caster.Play(ClipName);
				}
			}
			// The first dash uses FirstMoveTime and later ones use MoveTime; the step value x is
			// passed through MoveCurve to place the caster between the two points.
			yield return GlobalUtils.ProcessCustomDelta(i == 0 ? FirstMoveTime : MoveTime, x => timeline.Caster.transform.position = Vector3.Lerp(previousPosition, targetPosition, MoveCurve.Evaluate(x)), null);
			if (HitEffect != null)
			{
				var effect = EffectManager.Instance.GetFromSource(HitEffect);
				effect.transform.localScale = Vector3.one;
				// The effect is placed at the target's TargetObject child, falling back to the
				// target itself, not at the caster's stopping point.
				effect.transform.position = enemyTargetPositions[i];
				effect.transform.rotation = timeline.Caster.transform.rotation;
				effect.SetLayerRecursively(timeline.Caster.gameObject.layer);
			}
			if (HitAudioClip != null)
			{
				SoundManager.Instance.Play(HitAudioClip, SoundManager.SoundType.SE);
			}
			if (MoveDelay > 0f)
			{
				yield return GlobalUtils.ProcessCustomDelta(MoveDelay, null, null);
			}
		}
		if (HitData != null)
		{
			// Runs once for the whole sequence, however many targets were struck.
			HitData.Process(DamageFactor);
		}
		if (Return != ReturnType.None)
		{
			var previousPosition = timeline.Caster.transform.position;
			if (Return == ReturnType.Return)
			{
				timeline.Caster.transform.rotation = startAngle;
			}
			else
			{
				timeline.Caster.transform.LookAt(startPosition);
			}
			if (!string.IsNullOrEmpty(EndClipName))
			{
				var caster = timeline.Caster.GetComponentInChildren<Animation>();
				if (caster != null)
				{
					caster.Stop();
					caster.Play(EndClipName);
				}
			}
			yield return GlobalUtils.ProcessCustomDelta(EndMoveTime, x => timeline.Caster.transform.position = Vector3.Lerp(previousPosition, startPosition, EndMoveCurve.Evaluate(x)), null);
		}
	}
}
