/*
 * Plays Clip once as a sound effect through SoundManager when the action begins, then ends at
 * once.
 */
using System.Collections;
using UnityEngine;

public class PlayAudioAction : TimelineAction
{
	public AudioClip Clip;

	public override IEnumerator OnBeginAction(float time)
	{
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play(Clip, SoundManager.SoundType.SE);
		yield break;
	}
}
