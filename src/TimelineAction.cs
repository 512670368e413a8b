/*
 * Base class for keyframes; Awake takes the Timeline from the same GameObject, so every action
 * must sit on its timeline's GameObject.
 */
using UnityEngine;
using System.Collections;

public class TimelineAction : MonoBehaviour
{
	public float Delay;
	protected Timeline timeline;

	public void Awake()
	{
		timeline = GetComponent<Timeline>();
	}

	public virtual IEnumerator OnBeginAction(float time)
	{
		yield break;
	}

	public virtual void OnEndAction()
	{
	}

	public virtual void OnCleanup()
	{
	}
}
