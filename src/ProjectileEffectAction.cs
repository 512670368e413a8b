/*
 * Flies one projectile per target, or one to the targets' centre, from the caster's attach point
 * to each target's hit point at a fixed speed. OnBeginAction spawns the projectiles and then moves
 * them frame by frame, treating each arrival as a hit. Each arrival spawns the hit effect, applies
 * HitData and plays the hit sound. The shared projectileObjects array is emptied slot by slot as
 * projectiles land. OnCleanup returns or time-limits any projectile still in flight when the
 * timeline stops.
 */
using UnityEngine;
using System.Collections;

public class ProjectileEffectAction : HitBaseAction
{
	public GameObject Projectile;
	/// <summary>
	/// Seconds a landed projectile stays alive, via its AutoDestroyTime, instead of going straight
	/// back to the pool; zero or less returns it at once.
	/// </summary>
	public float ProjectileExtendTime;
	public GameObject HitEffect;
	public AudioClip HitAudioClip;
	public float Speed = 15f;
	public TargetType Target;
	[TimelineCasterObject]
	public string AttachObject;
	[TimelineCasterObject]
	public string TargetObject;
	/// <summary>
	/// One slot per projectile; a slot becomes null once that projectile has landed or been cleaned
	/// up.
	/// </summary>
	GameObject[] projectileObjects;

	public enum TargetType
	{
		Center,
		Each,
	}

	public override IEnumerator OnBeginAction(float time)
	{
		var casterAttachObject = timeline.Caster.gameObject.FindByNameRecursively(AttachObject);
		// Falls back to the caster's own position when no child named AttachObject exists.
		var casterPosition = (casterAttachObject != null) ? casterAttachObject.transform.position : timeline.Caster.transform.position;
		Vector3[] targetPositions;
		Vector3[] targetHitPositions;
		var targets = timeline.Targets.GroupIndex(GroupIndex);
		switch (Target)
		{
			case TargetType.Center:
				targetPositions = new[] { targets.CenterPosition() };
				// Only the hit positions are the real flight destinations; the unflattened
				// targetPositions are kept only to size the arrays and to time the flight.
				targetHitPositions = new[] { targets.CenterPosition(TargetObject) };
				break;
			default:
				targetPositions = targets.Positions();
				targetHitPositions = targets.Positions(TargetObject);
				break;
		}
		float[] projectileLifetime = new float[targetPositions.Length];
		float[] projectileTime = new float[targetPositions.Length];
		
		projectileObjects = new GameObject[targetPositions.Length];
		for (var i = 0; i < targetPositions.Length; i++)
		{
			projectileObjects[i] = EffectManager.Instance.GetFromSource(Projectile);
			projectileObjects[i].transform.localScale = Vector3.one;
			projectileObjects[i].transform.position = casterPosition;
			// Flattening to the caster's height makes the flight time depend on ground distance
			// only. For example, a caster at (0,0,0), a target at (6,0,8) and Speed 15 give 10 /
			// 15 ≈ 0.67 s.
			targetPositions[i].y = casterPosition.y;
			projectileLifetime[i] = Vector3.Distance(casterPosition, targetPositions[i]) / Speed;
			projectileTime[i] = 0f;
			projectileObjects[i].SetLayerRecursively(timeline.Caster.gameObject.layer);
			var emm = projectileObjects[i].GetComponent<EffectManagerManaged>();
			if (emm != null)
			{
				// Looping keeps the projectile's effect alive for the whole flight rather than
				// ending on its own.
				emm.IsLoop = true;
			}
		}

		// The null check lets the flight end once OnCleanup has cleared the array.
		while (projectileObjects != null)
		{
			var movedCount = 0;
			for (var i = 0; i < targetPositions.Length; i++)
			{
				if (projectileObjects[i] != null)
				{
					// Progress uses the custom update frame time, not Time.deltaTime.
					projectileTime[i] += CustomUpdateManager.FrameSecond;
					if (projectileTime[i] < projectileLifetime[i])
					{
						projectileObjects[i].transform.position = Vector3.Lerp(casterPosition, targetHitPositions[i], projectileTime[i] / projectileLifetime[i]);
						projectileObjects[i].transform.LookAt(targetHitPositions[i]);
						// Only projectiles still travelling are counted, so the loop ends on the
						// first frame in which every projectile has landed; an empty target list
						// ends it at once.
						++movedCount;
					}
					else
					{
						if (ProjectileExtendTime > 0)
						{
							// This needs an EffectManagerManaged component on the projectile.
							projectileObjects[i].GetComponent<EffectManagerManaged>().AutoDestroyTime = ProjectileExtendTime;
						}
						else
						{
							EffectManager.Instance.Return(projectileObjects[i]);
						}
						if (HitEffect != null)
						{
							var he = EffectManager.Instance.GetFromSource(HitEffect);
							he.transform.localScale = Vector3.one;
							he.transform.position = targetHitPositions[i];
						}
						if (HitData != null)
						{
							// Runs once per projectile, so with TargetType.Each the damage is
							// processed once for each target hit.
							HitData.Process(DamageFactor);
						}
						if (HitAudioClip != null)
						{
							SoundManager.Instance.Play(HitAudioClip, SoundManager.SoundType.SE);
						}
						projectileObjects[i] = null;
					}
				}
			}
			if (movedCount <= 0)
			{
				break;
			}
			yield return null;
		}
	}

	public override void OnCleanup()
	{
		if (projectileObjects != null)
		{
			// Only projectiles that have not landed remain here, since landed ones were nulled in
			// the flight loop.
			for (var i = 0; i < projectileObjects.Length; i++)
			{
				if (projectileObjects[i] != null)
				{
					if (ProjectileExtendTime > 0)
					{
						projectileObjects[i].GetComponent<EffectManagerManaged>().AutoDestroyTime = ProjectileExtendTime;
					}
					else
					{
						EffectManager.Instance.Return(projectileObjects[i]);
					}
				}
			}
			projectileObjects = null;
		}
	}
}
