using UnityEngine;

/// <summary>
/// Sits on every effect that EffectManager hands out and returns it to the pool: after
/// AutoDestroyTime when that is set, otherwise after its play time unless IsLoop keeps it.
/// </summary>
public class EffectManagerManaged : MonoBehaviour
{
	/// <summary>Play time of the effect (set on the prefab); 0 keeps it until it is returned.</summary>
	public float Duration = 0f;

	/// <summary>Keeps the effect until it is returned or given an AutoDestroyTime.</summary>
	public bool IsLoop;

	/// <summary>When above 0, seconds left until the effect is returned, looping or not.</summary>
	public float AutoDestroyTime;

	float playTime;

	/// <summary>
	/// Called each time the pool hands the effect out.
	/// </summary>
	public void Activate()
	{
		IsLoop = false;
		AutoDestroyTime = 0f;
		playTime = 0f;
	}

	void Update()
	{
		if (AutoDestroyTime > 0f)
		{
			AutoDestroyTime -= Time.deltaTime;
			if (AutoDestroyTime <= 0f)
				EffectManager.Instance.Return(gameObject);
			return;
		}

		if (IsLoop || Duration <= 0f)
			return;

		playTime += Time.deltaTime;
		if (playTime >= Duration)
			EffectManager.Instance.Return(gameObject);
	}
}
