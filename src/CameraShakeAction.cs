/*
 * Shakes the active cameras for ShakeTime seconds of unscaled time. On begin it turns off every
 * CameraShakeAction on the same object, then re-enables itself, so only the newest shake runs. It
 * picks the top CameraWork's two cameras, or the main camera when no rig is registered. Update
 * writes a random local offset each frame, scaled by ShakeCurve and ShakePower, and zeroes the
 * offsets once time runs out.
 */
using UnityEngine;
using System.Collections;

public class CameraShakeAction : TimelineAction
{
	[Range(0.01f, 1f)]
	public float ShakePower = 0.5f;
	public float ShakeTime = 1f;

	/// <summary>
	/// The default curve keeps full strength for the first half, then falls to 0 at the end.
	/// </summary>
	public AnimationCurve ShakeCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1), new Keyframe(1f, 0f, -3.141592f, 0f));

	[System.NonSerialized]
	public bool ShouldPlayAction = true;

	GameObject[] targetObjects;
	float startTime;
	bool isEnabled;

	public override IEnumerator OnBeginAction(float time)
	{
		if (ShouldPlayAction)
		{
			foreach(var component in GetComponents<CameraShakeAction>())
				component.isEnabled = false;

			if (CameraWork.Top != null)
			{
				targetObjects = new GameObject[]
				{
					CameraWork.Top.LowerCamera.gameObject,
					CameraWork.Top.UpperCamera.gameObject
				};
			}
			else
			{
				targetObjects = new GameObject[]
				{
					Camera.main.gameObject
				};
			}

			startTime = Time.unscaledTime;
			isEnabled = true;
		}

		yield break;
	}

	public override void OnCleanup()
	{
		ShouldPlayAction = true;
	}

	void Update()
	{
		if(isEnabled && targetObjects == null)
		{
			isEnabled = false;
			return;
		}

		var timeNow = Time.unscaledTime;
		// On expiry the offsets are set to zero once, leaving each camera at its parent's origin.
		if (isEnabled && timeNow >= startTime + ShakeTime)
		{
			isEnabled = false;

			for (int i = 0; i < targetObjects.Length; i++)
			{
				if (targetObjects[i] != null)
					targetObjects[i].transform.localPosition = Vector3.zero;
			}
		}

		if (isEnabled)
		{
			// Example: ShakeTime 1 and 0.25 s elapsed gives InverseLerp 0.25 and a curve value of
			// 1; with ShakePower 0.5, x and y are each drawn from -0.5 to 0.5.
			var powerFactor = ShakeCurve.Evaluate(Mathf.InverseLerp(startTime, startTime + ShakeTime, timeNow));
			var power = powerFactor * ShakePower;

			var randomizedPower = new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0);

			for (int i = 0; i < targetObjects.Length; i++)
			{
				if (targetObjects[i] != null)
					targetObjects[i].transform.localPosition = randomizedPower;
			}
		}
	}
}
