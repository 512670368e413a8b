using UnityEngine;

/// <summary>
/// Battle banner shown when a unit fires its special skill: the caster's name and the skill's name.
/// </summary>
public class UISkillCutscene : MonoBehaviour
{
	[SerializeField] private UILabel	m_labelCasterName;
	[SerializeField] private UILabel	m_labelSkillName;

	public void Set(BattleActor caster, string skillName)
	{
		m_labelCasterName.text	= caster.UnitData.Base.name_ja;
		m_labelSkillName.text	= skillName;
	}
}
