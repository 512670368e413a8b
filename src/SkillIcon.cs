/*
 * Shows a skill's icon and level and reports the skill and level to an optional callback. The
 * callback fires on press-down or on click, depending on the flag passed to Set. Button handlers
 * are attached while the icon is enabled and removed on disable, which also hides every effect.
 */
using System;
using UnityEngine;

public class SkillIcon : MonoBehaviour
{
	[SerializeField]
	private UISprite m_sprIcon;

	[SerializeField]
	private UILabel m_labelLv;

	[SerializeField]
	private GameObject[] m_goEffect;

	private master_skillRow Data;

	private int m_nLv;

	private Action<master_skillRow, int> m_Action;

	private int m_nCurEffIndex;

	[SerializeField]
	private UIButton_Custom m_scrBtn;

	/// <summary>
	/// True fires the callback on press-down, false on click, so only one of the two ever fires.
	/// </summary>
	private bool m_bIsPressAction = true;

	private void Awake()
	{
	}

	private void OnEnable()
	{
		m_scrBtn.m_ActionClick += EventClick;
		m_scrBtn.m_ActionPressDown += EventPressDown;
	}

	private void OnDisable()
	{
		setEffectDisable();
		m_scrBtn.m_ActionClick -= EventClick;
		m_scrBtn.m_ActionPressDown -= EventPressDown;
	}

	public void Set(master_skillRow _cData, int _nLv, Action<master_skillRow, int> _Action = null, bool _bIsPress = true)
	{
		Data = _cData;
		m_nLv = _nLv;
		m_bIsPressAction = _bIsPress;
		m_Action = _Action;
		m_sprIcon.spriteName = _cData.icon;
		m_labelLv.text = SB.Str("Lv ", m_nLv);
	}

	public void setSize(float _fSize)
	{
		m_sprIcon.transform.localScale = new Vector3(_fSize, _fSize, _fSize);
	}

	/// <summary>
	/// Picks one effect slot: 0 for mystery type, 1 for passive action type, otherwise 2. Set must
	/// have run first, and m_goEffect needs at least three entries.
	/// </summary>
	public void setEffectEnable()
	{
		if (Data.type == "mystery")
		{
			m_nCurEffIndex = 0;
		}
		else if (Data.action_type == "passive")
		{
			m_nCurEffIndex = 1;
		}
		else
		{
			m_nCurEffIndex = 2;
		}
		m_goEffect[m_nCurEffIndex].SetActive(true);
	}

	public void setEffectDisable()
	{
		for (int i = 0; i < m_goEffect.Length; i++)
		{
			// Null entries are skipped.
			if (!(m_goEffect[i] == null))
			{
				m_goEffect[i].SetActive(false);
			}
		}
	}

	private void EventSelect(GameObject _go)
	{
		if (m_Action != null)
		{
			m_Action(Data, m_nLv);
		}
	}

	private void EventClick()
	{
		if (!m_bIsPressAction && m_Action != null)
		{
			m_Action(Data, m_nLv);
		}
	}

	private void EventPressDown()
	{
		if (m_bIsPressAction && m_Action != null)
		{
			m_Action(Data, m_nLv);
		}
	}
}
