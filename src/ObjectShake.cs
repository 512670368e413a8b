/*
 * After Delay from the last enable, jitters localPosition randomly in X and Y for Length seconds,
 * with amplitude Power times Curve at normalized progress; afterward it snaps back to zero once.
 */
using UnityEngine;

public class ObjectShake : MonoBehaviour
{
	[Range(0.01f, 1.0f)] public float Power = 0.5f;
	public float Length = 1.0f;
	public float Delay = 0.0f;
	public AnimationCurve Curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f, -3.141592f, 0f));
	
	private float startTime = 0f;
	private bool isPlaying = false;
	
	void OnEnable ()
	{
		isPlaying = false;
		startTime = Time.time;
	}

	void Update ()
	{
		float t = Time.time;
		
		if(t >= (startTime+Delay) && t < (startTime+Delay+Length))
		{
			float power = Curve.Evaluate(Mathf.InverseLerp(startTime+Delay, startTime+Delay+Length, t)) * Power;
			
			Vector3 shakePos = new Vector3( Random.Range(-power, power),  Random.Range(-power, power), 0);
			// Replaces localPosition outright, so any non-zero local offset is lost.
			this.transform.localPosition = shakePos;
			isPlaying = true;
		}
		else if(isPlaying)
		{
			this.transform.localPosition = Vector3.zero;
			isPlaying = false;
		}
	}
}
