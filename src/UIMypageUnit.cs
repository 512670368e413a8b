/*
 * Shows one character icon for each world actor whose IconState is request or adv, up to the
 * number of slots in m_goUnit. Set first returns any previously shown icons to UIPool, then hides
 * all slots. It fills slots in actor-list order, using a balloon sprite for each actor's state.
 * Clicking an icon calls cbSelect, which finds the matching actor again by data id and forwards it
 * to MyPageScreen. Icons must be borrowed and returned under the same pool path.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMypageUnit : MonoBehaviour
{
	[SerializeField]
	GameObject[] m_goUnit;
	
	[SerializeField]
	UISprite[] m_sprIcon;
	
	GameObject[] m_goIconPool;
	
	CharIcon[] m_scrChaIcon;

	public void Set()
	{
		setRelese();

		gameObject.SetActive(true);

		int _nMax = m_goUnit.Length;

		// The arrays are rebuilt on each Set, so their length always matches the current slot
		// count.
		m_goIconPool = new GameObject[_nMax];
		m_scrChaIcon = new CharIcon[_nMax];

		for (int i=0; i<_nMax; i++)
		{
			m_goUnit[i].SetActive(false);
		}


		int nCount = 0;
		List<WorldActor> _actorlist = MonoSingleton<WorldCharManager>.Instance.WorldActorList;
		
		for (int i=0; i<_actorlist.Count; i++)
		{
			if (_actorlist[i].IconState != WorldActorIcon.request &&
			    _actorlist[i].IconState != WorldActorIcon.adv)
			{
				continue;
			}
			
			// Extra actors are dropped once every slot is used. For example, with 3 slots and 5
			// qualifying actors, only the first 3 are shown.
			if (nCount >= _nMax)
				return;


			// The path must match the one setRelese returns icons under, or those icons would go
			// into a different pool queue.
			m_goIconPool[nCount] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", m_goUnit[nCount].transform);
			m_scrChaIcon[nCount] = m_goIconPool[nCount].GetComponent<CharIcon>();
			m_goUnit[nCount].gameObject.SetActive(true);
			m_scrChaIcon[nCount].Set(_actorlist[i].WorldCharData.CharData, cbSelect, null);
			m_scrChaIcon[nCount].SetSize(0.65f);

			// m_sprIcon must have at least as many entries as m_goUnit, or this indexing fails.
			m_sprIcon[nCount].gameObject.SetActive(true);

			switch (_actorlist[i].IconState)
			{
			case WorldActorIcon.fealty:
				m_sprIcon[nCount].spriteName = "ui_ico_chara Balloon_01_Inspection";
				break;
			case WorldActorIcon.request:
				m_sprIcon[nCount].spriteName = "ui_ico_chara Balloon_01_proposal";
				break;
			case WorldActorIcon.adv:
				m_sprIcon[nCount].spriteName = "ui_ico_chara Balloon_01_talk";
				break;
			}

			nCount++;
		}
	}

	/// <summary>
	/// Hands every held icon back to the pool and clears the references. The arrays themselves stay
	/// allocated until the next Set replaces them.
	/// </summary>
	public void setRelese()
	{
		if (m_goIconPool == null)
			return;


		for (int i=0; i<m_goIconPool.Length; i++)
		{
			if (m_goIconPool[i] != null)
			{
				MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", m_goIconPool[i]);
				m_goIconPool[i] = null;
			}

			if (m_scrChaIcon != null)
			{
				m_scrChaIcon[i] = null;
			}		
		}
	}

	WorldActorIcon getState(int _nUnitID)
	{
		Proposal _proposal = MonoSingleton<MyPageDataProcess>.Instance.ProposalUnits.Find(x=>x.player_unit_id == _nUnitID);

		if (_proposal != null)
		{
			return WorldActorIcon.request;
		}

		return WorldActorIcon.none;
	}

    /// <summary>
    /// The actor is matched by character data id, not by the icon. The adv state triggers nothing
    /// here.
    /// </summary>
    void cbSelect(UnitData _cData)
    {
        List<WorldActor> _actorlist = MonoSingleton<WorldCharManager>.Instance.WorldActorList;
        WorldActor _actor = _actorlist.Find(x => x.WorldCharData.CharData.Data.id == _cData.Data.id);

        if (_actor != null)
        {
            MyPageScreen _cScreen = MonoSingletonDontDestroyed<ScreenManager>.Instance.Get<MyPageScreen>();

            switch (_actor.IconState)
            {
            case WorldActorIcon.fealty:
                _cScreen.OnActorFealtyUp(_actor);
                break;
            case WorldActorIcon.request:
                _cScreen.OnActorRequest(_actor);
                break;
            case WorldActorIcon.adv:
                break;
            }
        }
    }
}
