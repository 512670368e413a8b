/*
 * Copies clip starts from SourceAnimation onto this object's Animation: for each pair, when the
 * source clip goes from stopped to playing, the target clip is cross-faded in over
 * GlobalUtils.DefaultFadeTime. Start records the current states so clips already playing do not
 * trigger; stops are only recorded.
 */
using UnityEngine;

public class SyncAnimationClip : MonoBehaviour
{
	[System.Serializable]
	public class AnimationPair
	{
		public string SourceName;
		public string TargetName;
		[System.NonSerialized]
		public bool IsPlaying;
	}

	public Animation SourceAnimation;
	public AnimationPair[] Pairs;

	private Animation thisAnimation;
	
	void Start ()
	{
		thisAnimation = GetComponent<Animation>();
		
		if(SourceAnimation != null && thisAnimation != null)
		{
			for(int i = 0; i < Pairs.Length; ++i)
			{
				Pairs[i].IsPlaying = SourceAnimation.IsPlaying(Pairs[i].SourceName);
			}
		}
	}
	
	void Update ()
	{
		if(SourceAnimation != null && thisAnimation != null)
		{
			for(int i = 0; i < Pairs.Length; ++i)
			{
				bool isPlaying = SourceAnimation.IsPlaying(Pairs[i].SourceName);
				if(isPlaying != Pairs[i].IsPlaying)
				{
					Pairs[i].IsPlaying = isPlaying;
					
					if(isPlaying)
					{
						thisAnimation.CrossFade(Pairs[i].TargetName, GlobalUtils.DefaultFadeTime);
					}
				}
			}
		}
	}
}
