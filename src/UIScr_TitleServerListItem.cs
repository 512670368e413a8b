/*
 * Renders one server entry on the title screen's server list: the server name, a pooled character
 * icon when the account has local data for that server, and a congestion label based on the join
 * count. The pooled icon is returned both on disable and at the start of Set, so a row never holds
 * two icons. Set also stores a congestion state from 0 to 3, and the select callback receives it
 * along with the server data.
 */
using System;
using UnityEngine;

public class UIScr_TitleServerListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel m_labelName;

	[SerializeField]
	private UILabel m_labelState;

	[SerializeField]
	private UIButton m_btnSelect;

	[SerializeField]
	private GameObject m_goServerIconRoot;

	[SerializeField]
	private GameObject m_goNew;

	private ServerListData m_cData;

	private Action<ServerListData, int> m_Action;

	private GameObject m_goIcon;

	private int m_nState;

	private void Awake()
	{
		m_btnSelect.SetEventOnClick(EventSelect);
	}

	private void OnDisable()
	{
		if (m_goIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", m_goIcon);
			m_goIcon = null;
		}
	}

	public void Set(ServerListData _cData, int _nJoinCount, Action<ServerListData, int> _Action)
	{
		// A reused row first returns the icon from its previous server, so the pool gets it back
		// before any new one is taken.
		if (m_goIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", m_goIcon);
			m_goIcon = null;
		}
		m_cData = _cData;
		m_Action = _Action;
		m_labelName.text = SB.Str(SystemString.Get("word_server"), _cData.id, " : ", _cData.name);
		LocalServerData localServerData = MonoSingleton<AccountManager>.Instance.GetLocalServerData(_cData.id);
		// The new badge shows when there is no local data. The code below also shows it when the
		// recommended unit's row is missing.
		m_goNew.SetActive(localServerData == null);
		if (localServerData != null)
		{
			m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", m_goServerIconRoot);
			CharIcon component = m_goIcon.GetComponent<CharIcon>();
			if (component != null)
			{
				master_unitRow row = Singleton<TableManager>.Instance.unitList.GetRow(localServerData.recommend_unit_id);
				if (row != null)
				{
					component.Set(row, null, _bIsPressExclusive: false);
					component.SetSize(0.6f);
					component.SetLevel(localServerData.level);
				}
				else
				{
					m_goNew.SetActive(value: true);
				}
			}
		}
		// Example with congested_count 100 and full_count 200: 50 joins gives state 0, 150 gives
		// state 1, and 250 gives state 2. A nonzero creating-lock flag gives state 3 regardless of
		// the count.
		if (_cData.is_account_creating_lock == 0)
		{
			if (_nJoinCount < _cData.congested_count)
			{
				m_nState = 0;
				m_labelState.text = SystemString.Get("word_pleasant");
			}
			else if (_nJoinCount >= _cData.congested_count && _nJoinCount < _cData.full_count)
			{
				m_nState = 1;
				m_labelState.text = SystemString.Get("word_bit_crowded");
			}
			else
			{
				m_nState = 2;
				m_labelState.text = SystemString.Get("word_crowded");
			}
		}
		else
		{
			m_nState = 3;
			m_labelState.text = SystemString.Get("word_full");
		}
	}

	private void EventSelect(GameObject _go)
	{
		if (m_Action != null)
		{
			m_Action(m_cData, m_nState);
		}
	}
}
