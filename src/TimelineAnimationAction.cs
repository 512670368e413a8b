/*
 * Three timeline actions run as coroutines. AnimationClipAction steps one caster clip by hand each
 * frame, and AttachEffectAction parents a pooled effect onto the caster. BuffEffectAction spawns
 * an effect on each target, hands each effect to the buff that hit processing added for that
 * target, and returns the unused effects to EffectManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationClipAction : TimelineAction
{
	[Tooltip("재생 할 Animation 클립 이름을 설정합니다.")][TimelineCasterClip]
	public string ClipName;

	// 사용 중인 값들
	Animation casterAnimation = null;
	AnimationState lastClip = null;
	float lastSpeed = 1;

	public override IEnumerator OnBeginAction(float time)
	{
		casterAnimation = this.timeline.Caster.GetComponentInChildren<Animation>();
		if (casterAnimation != null)
		{
			float clipTime = 0f;

			lastClip = casterAnimation[this.ClipName];
			lastSpeed = lastClip.speed;

			// Speed 0 stops Animation from advancing the clip itself, so only the loop below moves
			// its time; the original speed is saved first so it can be restored.
			lastClip.speed = 0f;
			lastClip.time = clipTime;

			casterAnimation.CrossFade(this.ClipName, GlobalUtils.DefaultFadeTime);

			// Time advances by FrameSecond times timeline.Speed, so with a 1.0 s clip, a 1/30 s
			// frame and speed 1 the loop runs about 30 frames.
			while (clipTime < lastClip.length)
			{
				clipTime += CustomUpdateManager.FrameSecond * timeline.Speed;
				lastClip.time = clipTime;
				casterAnimation.Sample();
				yield return null;
			}

			lastClip.speed = lastSpeed;
			lastClip = null;
		}
	}

	/// <summary>
	/// lastClip is only non-null if the coroutine stopped before finishing; restoring the speed
	/// here keeps the clip from staying frozen at 0.
	/// </summary>
	public override void OnCleanup()
	{
		if (lastClip != null)
		{
			lastClip.speed = lastSpeed;
			lastClip = null;
		}
	}
}

public class AttachEffectAction : TimelineAction
{
	public GameObject Effect;

	[TimelineCasterObject]
	public string AttachObject;
	public int GroupIndex;

	public override IEnumerator OnBeginAction(float time)
	{
		// Loops over a one-element array holding only the caster, and skips it when it is null.
		foreach (var data in new BattleActor[] { this.timeline.Caster })
		{
			if (data == null)
				continue;

			var target = EffectManager.Instance.GetFromSource(this.Effect);
			var refObj = data.gameObject.FindByNameRecursively(this.AttachObject);
			var attachObj = refObj != null ? refObj : data.gameObject;

			// The effect is reparented only when the target object is active; otherwise the local
			// reset below applies relative to its current parent.
			if (attachObj.activeInHierarchy)
				target.transform.SetParent(attachObj.transform);

			target.transform.localScale = Vector3.one;
			target.transform.localPosition = Vector3.zero;
			target.transform.localRotation = Quaternion.identity;

			// Copies the caster's layer so the effect is drawn by the same cameras as the caster.
			target.SetLayerRecursively(this.timeline.Caster.gameObject.layer);
		}

		yield break;
	}
}

public class BuffEffectAction : HitBaseAction
{
	public GameObject Prefab;
	[TimelineCasterObject]
	public string AttachObject;

	public override IEnumerator OnBeginAction(float time)
	{
		// Maps each target to the effect spawned for it until a buff claims that effect.
		var spawnedEffects = new Dictionary<BattleActor, GameObject>();

		if (this.Prefab != null)
		{
			var targets = this.timeline.Targets.GroupIndex(this.GroupIndex);

			for (var i = 0; i < targets.Count; ++i)
			{
				var spawned = EffectManager.Instance.GetFromSource(this.Prefab);
				var refObj = targets[i].gameObject.FindByNameRecursively(this.AttachObject);

				if (refObj != null)
				{
					spawned.transform.SetParent(refObj.transform);
				}
				else
				{
					spawned.transform.SetParent(targets[i].gameObject.transform);
				}

				spawned.transform.localScale = Vector3.one;
				spawned.transform.localPosition = Vector3.zero;
				spawned.transform.localRotation = Quaternion.identity;

				var mgrManaged = spawned.GetComponent<EffectManagerManaged>();
				// Marked as looping so the effect keeps playing while a buff holds it.
				if (mgrManaged != null)
					mgrManaged.IsLoop = true;

				spawnedEffects[targets[i]] = spawned;
			}
		}

		if (this.HitData != null)
		{
			// Processing fills AddedBuffDatas, and each buff whose target has a spawned effect
			// takes that effect and removes it from the map.
			this.HitData.Process(1);

			foreach (var data in this.HitData.AddedBuffDatas)
			{
				GameObject value;
				if (spawnedEffects.TryGetValue(data.Target, out value))
				{
					data.EffectObject = value;
					spawnedEffects.Remove(data.Target);
				}
			}
		}

		// Whatever is left belongs to targets that received no buff, so those effects go back to
		// EffectManager.
		foreach (var kv in spawnedEffects.GCFreeIterator())
		{
			EffectManager.Instance.Return(kv.Value);
		}

		spawnedEffects.Clear();

		yield break;
	}
}
