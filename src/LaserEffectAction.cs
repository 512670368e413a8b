/*
 * Spawns one laser per target actor in the group. A FollowObject keeps the laser's root on the
 * caster's StartObject, and keeps its child named EndObjectName on that target's TargetObject.
 */
using UnityEngine;
using System.Collections;

public class LaserEffectAction : TimelineAction
{
	public GameObject Laser;
	[TimelineCasterObject]
	public string StartObject;
	[TimelineCasterObject]
	public string TargetObject;

	public int GroupIndex;

	public string EndObjectName = "end_target";
	
	public class FollowObject : MonoBehaviour
	{
		public GameObject TargetObject;

		void OnDisable()
		{
			// The component removes itself when the laser is disabled, so a reused pooled laser
			// stops following the old objects.
			Destroy(this);
		}

		void Update()
		{
			UpdatePosition();
		}

		public void UpdatePosition()
		{
			if(TargetObject != null)
			{
				transform.position = TargetObject.transform.position;
			}
		}
	}

	public override IEnumerator OnBeginAction(float time)
	{
		var targetActors = timeline.Targets.GroupIndex(GroupIndex).Actors();
		var startObject = timeline.Caster.gameObject.FindByNameRecursively(StartObject);

		for (int i = 0; i < targetActors.Length; i++)
		{
			var laser = EffectManager.Instance.GetFromSource(Laser);
			laser.transform.localScale = Vector3.one;
			laser.SetLayerRecursively(timeline.Caster.gameObject.layer);

			FollowObject followObject;

			if (startObject != null)
			{
				followObject = laser.AddComponent<FollowObject>();
				followObject.TargetObject = startObject;				
				// Snaps at once, so the laser is in place before the first Update.
				followObject.UpdatePosition();
			}

			var endObject = laser.FindByNameRecursively(EndObjectName);

			// With no end child, or no matching part on the target, the end stays where the prefab
			// puts it.
			if (endObject != null)
			{
				var targetObject = targetActors[i].gameObject.FindByNameRecursively(TargetObject);

				if (targetObject != null)
				{
					followObject = endObject.AddComponent<FollowObject>();
					followObject.TargetObject = targetObject;
					followObject.UpdatePosition();
				}
			}
		}

		yield break;
	}
}
