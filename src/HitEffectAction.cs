/*
 * Runs HitCount hits. Each hit spawns the prefab at the group's center or at each target, applies
 * 1/HitCount of the hit data and plays the hit sound, then waits HitDelay before the next one,
 * including after the last hit.
 */
using UnityEngine;
using System.Collections;

public class HitEffectAction : HitBaseAction
{
	public enum TargetType
	{
		Center,
		Each
	}

	[Tooltip("Effect 오브젝트를 설정합니다.")]
	public GameObject Prefab;
	[Tooltip("Effect가 생성 될 대상을 설정합니다.")]
	public TargetType Target;
	[Tooltip("Effect가 생성 될 Target의 오브젝트를 설정합니다.")]
	[TimelineCasterObject]
	public string TargetObject;

	public AudioClip HitAudioClip;
	public float HitDelay = 0.1f;
	public int HitCount = 1;

	public override IEnumerator OnBeginAction(float time)
	{
		var targets = timeline.Targets.GroupIndex(GroupIndex);
		// Positions are taken once before the loop, so later hits do not follow targets that move.
		var targetPositions = Target != TargetType.Center ? targets.Positions(TargetObject) : new Vector3[] { targets.CenterPosition(TargetObject) };

		float currentTime = 0;
		float nextTime = 0;
		for (int i = 0; i < HitCount; i++)
		{
			if (Prefab != null)
			{
				for (int j = 0; j < targetPositions.Length; j++)
				{
					var effect = EffectManager.Instance.GetFromSource(Prefab);
					effect.transform.localScale = Vector3.one;
					effect.transform.position = targetPositions[j];
					effect.transform.rotation = timeline.Caster.transform.rotation;
					effect.SetLayerRecursively(timeline.Caster.gameObject.layer);
				}
			}
			
			if(HitData != null)
			{
				// Example: HitCount 3 applies 1/3 on each of the three calls.
				HitData.Process(1f / HitCount);
			}

			if (HitAudioClip != null)
			{
				MonoSingletonDontDestroyed<SoundManager>.Instance.Play(HitAudioClip, SoundManager.SoundType.SE);
			}

			nextTime += HitDelay;

			// The wait is counted in frames of FrameSecond and carries the overshoot forward; with
			// HitDelay 0 there is no wait.
			while (currentTime < nextTime)
			{
				currentTime += CustomUpdateManager.FrameSecond;
				yield return null;
			}
		}
	}
}
