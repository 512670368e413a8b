using UnityEngine;

/// <summary>
/// Sits on every effect that EffectManager hands out and returns it to the pool once
/// AutoDestroyTime, when set, has run out; otherwise the effect stays until it is returned.
/// </summary>
public class EffectManagerManaged : MonoBehaviour
{
	/// <summary>Set by the callers whose effect plays until they return it.</summary>
	public bool IsLoop;

	/// <summary>When above 0, seconds left until the effect is returned.</summary>
	public float AutoDestroyTime;

	/// <summary>
	/// Called each time the pool hands the effect out.
	/// </summary>
	public void Activate()
	{
		IsLoop = false;
		AutoDestroyTime = 0f;
	}

	void Update()
	{
		if (AutoDestroyTime > 0f)
		{
			AutoDestroyTime -= Time.deltaTime;
			if (AutoDestroyTime <= 0f)
				EffectManager.Instance.Return(gameObject);
		}
	}
}
