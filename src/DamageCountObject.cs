using UnityEngine;

/// <summary>
/// Damage or heal number that pops up over a battle actor, rises and fades, then goes back to the
/// pool.
/// </summary>
public class DamageCountObject : BattleFloatObject
{
	public enum Type
	{
		Normal,
		Critical,
		Miss,
		Heal,
		EnemyNormal,
		EnemyCritical,
		EnemyMiss,
	}

	/// <summary>One label per Type, in the order of Type; only the one of the shown type is active.</summary>
	[SerializeField]
	private UILabel[] labels;

	private UILabel label;

	public static DamageCountObject Create(Vector3 position, Type type, int value = 0)
	{
		DamageCountObject obj = CreateFloat<DamageCountObject>("UI/Prefab/DamageCount", position, 1f, 60f);
		if (obj != null)
			obj.Set(type, value);
		return obj;
	}

	void Set(Type type, int value)
	{
		for (int i = 0; i < labels.Length; ++i)
			labels[i].gameObject.SetActive(i == (int)type);
		label = labels[(int)type];

		switch (type)
		{
			case Type.Miss:
			case Type.EnemyMiss:
				label.text = "MISS";
				break;
			case Type.Heal:
				label.text = SB.Str("+", value);
				break;
			default:
				label.text = SB.Str(value);
				break;
		}
		label.alpha = 1f;
	}

	protected override void SetAlpha(float alpha)
	{
		label.alpha = alpha;
	}
}
