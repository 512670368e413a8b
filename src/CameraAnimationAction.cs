/*
 * On begin, takes a pooled camera rig from InstanceManager, parents it under a new root object and
 * turns the root to the caster's facing when placed at the caster. It then registers the caster,
 * and the targets when Clipping is All, as highlight objects and refreshes CameraWork's
 * highlights. It plays the clip and attaches an optional effect to the camera. While the clip
 * plays, Update moves the root each frame to the center of the attach objects. OnCleanup stops
 * playback, returns the effect and camera to their pools, destroys the root and sets
 * ShouldPlayAction back to true.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class CameraAnimationAction : TimelineAction
{
	public enum ClippingType
	{
		All,
		CasterOnly
	}

	public enum PositionType
	{
		Caster,
		CenterOfTarget
	}



	public AnimationClip Clip;
	public ClippingType Clipping;
	public PositionType Position;
	public GameObject Effect;

	[TimelineCasterObject]
	public string AttachObject;
	public int GroupIndex;


	[System.NonSerialized]
	public bool ShouldPlayAction = true;

	GameObject cameraObject;
	GameObject rootObject;
	GameObject effectObject;
	GameObject[] attachObjects;
	bool isPlaying;

	public override IEnumerator OnBeginAction(float time)
	{
		if (ShouldPlayAction)
		{
			// 촬영을 위한 카메라를 생성합니다.
			cameraObject = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("CameraWorks/CameraWork");

			rootObject = new GameObject();
			cameraObject.transform.SetParent(rootObject.transform, false);
			cameraObject.transform.localPosition = Vector3.zero;
			cameraObject.transform.localRotation = Quaternion.identity;

			// Only the Caster placement copies the caster's rotation, and it drops the x angle so
			// the rig does not tilt with the caster.
			if (Position == PositionType.Caster)
			{
				Vector3 eulerAngles = timeline.Caster.transform.rotation.eulerAngles;
				eulerAngles.x = 0;
				rootObject.transform.eulerAngles = eulerAngles;
			}

			GameObject[] targetObjects = null;

			if (Position == PositionType.Caster)
			{
				targetObjects = new GameObject[]
				{
					timeline.Caster.gameObject
				};
			}
			else
			{
				// CenterOfTarget always takes the targets of group index 0.
				if (Position == PositionType.CenterOfTarget)
					targetObjects = timeline.Targets.GroupIndex(0).Objects();
			}

			// If no child named AttachObject is found under a target, the target itself becomes
			// the anchor, so every slot read by Update is filled.
			attachObjects = new GameObject[targetObjects.Length];
			for (int i = 0; i < targetObjects.Length; i++)
			{
				attachObjects[i] = targetObjects[i].FindByNameRecursively(AttachObject);
				if (attachObjects[i] == null)
					attachObjects[i] = targetObjects[i].gameObject;
			}

			var workScript = cameraObject.GetComponent<CameraWork>();

			var highlights = new System.Collections.Generic.List<GameObject>();
			highlights.Add(timeline.Caster.gameObject);

			// All highlights the caster and every target without exclusivity; CasterOnly
			// highlights only the caster and marks the rig exclusive, which gives the opaque
			// background when this rig is on top.
			if (Clipping == ClippingType.All)
			{
				for (int i = 0; i < timeline.Targets.Count; i++)
					highlights.Add(timeline.Targets[i].gameObject);
				
				workScript.HighlightIsExclusive = false;
			}
			else if (Clipping == ClippingType.CasterOnly)
			{
				workScript.HighlightIsExclusive = true;
			}

			workScript.HighlightObjects = highlights.ToArray();
			// Must come after HighlightObjects is assigned, because RefreshHighlights reads the
			// lists of every registered rig.
			CameraWork.RefreshHighlights();

			if (Clip != null)
			{
				workScript.Play(Clip);
				// Update moves the root only while this is true, so without a Clip the rig stays
				// where it was placed.
				isPlaying = true;
			}

			if (Effect != null)
			{
				effectObject = EffectManager.Instance.GetFromSource(Effect);
				// Parenting to the lower camera's parent makes the effect move and turn with the
				// cameras.
				effectObject.transform.SetParent(workScript.LowerCamera.transform.parent, false);
				effectObject.transform.localScale = Vector3.one;
				effectObject.transform.localPosition = Vector3.zero;
				effectObject.transform.localRotation = Quaternion.identity;
				effectObject.SetLayerRecursively(timeline.Caster.gameObject.layer);
			}
		}

		yield break;
	}

	public override void OnCleanup()
	{
		Stop();

		if (effectObject != null)
		{
			EffectManager.Instance.Return(effectObject);
			effectObject = null;
		}

		if (cameraObject != null)
		{
			cameraObject.GetComponent<CameraWork>().Stop();
			// Positions are reset before the rig goes back to the pool so the next user starts
			// from the identity pose.
			cameraObject.GetComponent<CameraWork>().ResetPositions();
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(cameraObject);
			CameraWork.RefreshHighlights();
			cameraObject = null;
		}

		if (rootObject != null)
		{
			Destroy(rootObject); ;
			rootObject = null;
		}

		ShouldPlayAction = true;
	}

	void Update()
	{
		if (isPlaying && rootObject != null)
		{
			// CenterPosition of the anchor positions; with one anchor the root simply follows it.
			rootObject.transform.position = attachObjects.Select(x => x.transform.position).CenterPosition();
		}
	}

	void Stop()
	{
		isPlaying = false;
	}
}
