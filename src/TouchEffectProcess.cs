/*
 * Plays a pooled particle effect at each new touch, using a ring of ten systems created in Start.
 * Update starts an effect for every touch that began this frame. It advances each active effect
 * with Simulate using unscaled time, and deactivates it when its computed lifetime runs out.
 */
using UnityEngine;

public class TouchEffectProcess : MonoBehaviour
{
	private const int maxTouchEffectCount = 10;

	public Camera MainCamera;

	private ParticleSystem[] touchEffects = new ParticleSystem[maxTouchEffectCount];

	/// <summary>
	/// Remaining seconds per effect; null marks a slot as idle.
	/// </summary>
	private float?[] touchLifeTimes = new float?[maxTouchEffectCount];

	private int touchNextIndex;

	private float calculatedLength;

	private void Start()
	{
		GameObject original = Resources.Load("Common/Prefab/touch_effect") as GameObject;
		for (int i = 0; i < maxTouchEffectCount; i++)
		{
			touchEffects[i] = ((GameObject)Object.Instantiate(original, base.gameObject.transform)).GetComponent<ParticleSystem>();
			touchEffects[i].gameObject.SetLayerRecursively("TOUCH_EFFECT");
			touchEffects[i].gameObject.SetActive(false);
			touchLifeTimes[i] = null;
		}
		// Lifetime is the first instance's duration plus its maximum start delay plus its maximum
		// particle lifetime. For example, 1 + 0 + 0.5 gives 1.5 seconds.
		calculatedLength = touchEffects[0].main.duration + touchEffects[0].main.startDelay.constantMax + touchEffects[0].main.startLifetime.constantMax;
	}

	private void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began)
			{
				PlayEffect(touch.position);
			}
		}
		for (int j = 0; j < maxTouchEffectCount; j++)
		{
			if (!touchLifeTimes[j].HasValue)
			{
				continue;
			}
			touchLifeTimes[j] -= Time.unscaledDeltaTime;
			touchEffects[j].Simulate(Time.unscaledDeltaTime, true, false);
			if (touchLifeTimes[j].HasValue && touchLifeTimes[j].Value <= 0f)
			{
				touchEffects[j].gameObject.SetActive(false);
				touchLifeTimes[j] = null;
			}
		}
	}

	private void PlayEffect(Vector3 v)
	{
		ParticleSystem particleSystem = touchEffects[touchNextIndex];
		particleSystem.gameObject.SetActive(true);
		particleSystem.Stop(true);
		particleSystem.Play(true);
		// Converts the screen touch to a viewport point and then to world space through
		// MainCamera. It then rounds local x and y to whole units.
		particleSystem.transform.position = MainCamera.ViewportToWorldPoint(MainCamera.ScreenToViewportPoint(v));
		particleSystem.transform.localPosition = new Vector3(Mathf.Round(particleSystem.transform.localPosition.x), Mathf.Round(particleSystem.transform.localPosition.y), particleSystem.transform.localPosition.z);
		touchLifeTimes[touchNextIndex] = calculatedLength;
		// Wraps to 0 after the tenth slot, so an eleventh touch reuses the oldest slot even if
		// that effect is still playing.
		if (++touchNextIndex >= maxTouchEffectCount)
		{
			touchNextIndex = 0;
		}
	}
}
