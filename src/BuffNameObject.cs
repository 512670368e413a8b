using UnityEngine;

/// <summary>
/// Name of a buff or debuff that pops up over a battle actor when it is applied, rises and fades,
/// then goes back to the pool.
/// </summary>
public class BuffNameObject : BattleFloatObject
{
	/// <summary>The atlas holds one name image per BuffType, named after it.</summary>
	[SerializeField]
	private UISprite nameSprite;

	public static BuffNameObject Create(Vector3 position, BattleActor.BuffType type)
	{
		BuffNameObject obj = CreateFloat<BuffNameObject>("UI/Prefab/BuffName", position, 1f, 40f);
		if (obj != null)
		{
			obj.nameSprite.spriteName = type.ToString();
			obj.nameSprite.alpha = 1f;
		}
		return obj;
	}

	protected override void SetAlpha(float alpha)
	{
		nameSprite.alpha = alpha;
	}
}
