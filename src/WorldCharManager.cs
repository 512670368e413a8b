using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The characters walking on the home map: units with a proposal come with a request icon, units
/// under inspection with a fealty icon, at most MyPageDataProcess.MaxUnit of them.
/// </summary>
public class WorldCharManager : MonoSingleton<WorldCharManager>
{
	/// <summary>
	/// Random walking targets on the ground around the map's origin.
	/// </summary>
	public class RandomPoint
	{
		const float Radius = 20f;

		public Vector3 GetPoint()
		{
			return new Vector3(Random.Range(-Radius, Radius), 0f, Random.Range(-Radius, Radius));
		}
	}

	public RandomPoint NavMeshRandom = new RandomPoint();

	public List<WorldActor> WorldActorList = new List<WorldActor>();

	/// <summary>
	/// The actor of a player unit, or null.
	/// </summary>
	public WorldActor GetWorldActor(int player_unit_id)
	{
		return WorldActorList.Find(x => x.WorldCharData.CharData.Data.id == player_unit_id);
	}

	/// <summary>
	/// Replaces the actors with those of the current proposal and inspection units.
	/// </summary>
	public IEnumerator coArrange()
	{
		Release();

		List<WorldCharData> charList = new List<WorldCharData>();
		MyPageDataProcess myPage = MonoSingleton<MyPageDataProcess>.Instance;
		if (myPage.ProposalUnits != null)
		{
			for (int i = 0; i < myPage.ProposalUnits.Count; ++i)
			{
				UnitData unit = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(myPage.ProposalUnits[i].player_unit_id);
				if (unit != null)
					charList.Add(new WorldCharData(WorldActorIcon.request, unit));
			}
		}
		if (myPage.InspectionUnits != null)
		{
			for (int i = 0; i < myPage.InspectionUnits.Count; ++i)
			{
				UnitData unit = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(myPage.InspectionUnits[i].id);
				if (unit != null && charList.Find(x => x.CharData == unit) == null)
					charList.Add(new WorldCharData(WorldActorIcon.fealty, unit));
			}
		}

		for (int i = 0; i < charList.Count && i < myPage.MaxUnit; ++i)
		{
			GameObject go = new GameObject(SB.Str("WorldActor_", charList[i].CharData.Data.id));
			go.transform.parent = transform;
			go.transform.position = NavMeshRandom.GetPoint();

			WorldActor actor = go.AddComponent<WorldActor>();
			yield return actor.Initialize(charList[i]);
			actor.Begin();
			WorldActorList.Add(actor);
		}
	}

	public void Release()
	{
		for (int i = 0; i < WorldActorList.Count; ++i)
		{
			if (WorldActorList[i] == null)
				continue;
			WorldActorList[i].ReleaseChar();
			Destroy(WorldActorList[i].gameObject);
		}
		WorldActorList.Clear();
	}
}
