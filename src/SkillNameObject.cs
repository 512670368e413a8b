using UnityEngine;

/// <summary>
/// Name of the skill an actor uses, shown over it for a moment, then back to the pool.
/// </summary>
public class SkillNameObject : BattleFloatObject
{
	[SerializeField]
	private UILabel nameLabel;

	public static SkillNameObject Create(Vector3 position, string skillName)
	{
		SkillNameObject obj = CreateFloat<SkillNameObject>("UI/Prefab/SkillName", position, 1.5f, 0f);
		if (obj != null)
			obj.nameLabel.text = skillName;
		return obj;
	}
}
