/*
 * Lerps position from From to To over Length seconds, easing the clamped progress if EaseFunction
 * is set; Length 0 snaps to To, and disabling destroys the component.
 */
using UnityEngine;
using System;

public class ObjectMove : MonoBehaviour 
{
	public Vector3 From;
	public Vector3 To;
	public float Length;

	public Func<float,float> EaseFunction;

	float currentTime = 0f;

	void OnDisable()
	{
		Destroy(this);
	}

	void Update () 
	{
		currentTime += Time.deltaTime;

		float t = 1.0f;

		if(Length != 0f)
		{
			t = currentTime/Length;
		}

		this.transform.position = Vector3.Lerp( From, To, EaseFunction == null ? Mathf.Clamp01(t) : EaseFunction(Mathf.Clamp01(t)));
	}
}
