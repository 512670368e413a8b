using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The characters walking on the home map: units with a proposal come with a request icon, units
/// under inspection with a fealty icon, other units fill the rest, at most MyPageDataProcess.MaxUnit
/// of them.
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
	/// Replaces the actors with those CharacterDataProcess.ArrangeForWorldInfo picks.
	/// </summary>
	public IEnumerator coArrange()
	{
		Release();

		List<WorldCharData> charList = new List<WorldCharData>(MonoSingleton<CharacterDataProcess>.Instance.ArrangeForWorldInfo());
		for (int i = 0; i < charList.Count; ++i)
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
