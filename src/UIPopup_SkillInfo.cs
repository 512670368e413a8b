/*
 * Popup that shows one skill, with toggles for its current-level and next-level details, and hands
 * the text and effect icons to a UIPopup_SkillContent. Awake wires the toggles and the close
 * button. Set stores the skill and level and resets to the current-level view. Set must run before
 * any toggle click, because the click handler reuses the stored skill and level. The index of a
 * toggle in the array doubles as its MenuState value.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_SkillInfo : UIPopup
{
    /// <summary>
    /// Values match the toggle indices in m_toggleMenu and are also added to the level shown by
    /// UIPopup_SkillContent.
    /// </summary>
    public enum MenuState : byte
    {
        CurLv = 0, // 현재 레벨 정보
        NextLv = 1, // 다음 레벨 정보
    }

    /// <summary>
    /// Copies the fields the panel needs from a skill row and resolves the type label through
    /// SystemString.
    /// </summary>
    public class cSkillUIData
    {
        public int m_nID = 0;
        public int m_nLv = 0;
        public string m_strName = string.Empty;
        public string m_strType = string.Empty;
        public List<string> m_listIconPath = null;
        public string m_strContent = string.Empty;
        public List<skill_effectRow> m_effectList = null;
        public cSkillUIData(master_skillRow _cSkill, int _nLv)
        {
            m_listIconPath = new List<string>();

            m_nID = _cSkill.id;
            m_nLv = _nLv;
            m_strName = _cSkill.name_ja;
            // Only mystery and mystique are mapped. Mystery gives skill_type_mystery; mystique
            // gives skill_type_auto for active and skill_type_passive for passive. Any other
            // combination leaves the key empty before the lookup.
            switch (_cSkill.type)
            {
                case "mystery":
                    {
                        m_strType = string.Format("skill_type_{0}", _cSkill.type);
                        break;
                    }

                case "mystique":
                    {
                        switch (_cSkill.action_type)
                        {
                            case "active":
                                {
                                    m_strType = "skill_type_auto";
                                    break;
                                }

                            case "passive":
                                {
                                    m_strType = "skill_type_passive";
                                    break;
                                }
                        }
                        break;
                    }
            }
            m_strType = SystemString.Get(m_strType);

            m_strContent = _cSkill.description;
            // This list drives the effect text built in UIPopup_SkillContent.
            m_effectList = Singleton<TableManager>.Instance.GetSkillEffectList(_cSkill.id);
        }
    }

    // 메뉴 토글들.
    [SerializeField]
    private UIToggle[] m_toggleMenu = null;

    // 닫기 버튼.
    [SerializeField]
    private UIButton m_btnClose = null;

    // UI 컨테이너.
    [SerializeField]
    private UIPopup_SkillContent m_scrSkillCont = null;

    [SerializeField]
    private UISprite m_spIcon = null;

    // 현재 메뉴 상태.
    private MenuState m_eMenuState;

    // 캐릭의 스킬 정보.
    private master_skillRow m_cSkill;
    private int m_nLv;

    void Awake()
    {
        for (int i = 0; i < m_toggleMenu.Length; ++i)
        {
            if (m_toggleMenu[i] == null)
            {
                continue;
            }
            m_toggleMenu[i].SetEventOnClick(EventToggleMenu);
        }

        m_btnClose.SetEventOnClick(EventClose);

        GlobalUtils.SetUISound(this.gameObject);
        m_btnClose.SoundCancel();
    }

    public void Set(master_skillRow _cSkill, int _nLv)
    {
        // The next-level toggle is hidden once the level reaches the table maximum: with a maximum
        // of 10, level 10 hides it and level 9 shows it.
        m_toggleMenu[(byte)MenuState.NextLv].gameObject.SetActive(
            !(Singleton<TableManager>.Instance.MaxSkillLevel <= _nLv)
            );
        m_cSkill = _cSkill;
        m_nLv = _nLv;
        m_eMenuState = MenuState.CurLv;
        m_spIcon.spriteName = _cSkill.icon;

        m_scrSkillCont.Set(_cSkill, _nLv, m_eMenuState);

        // All toggles are cleared and the first one, current level, is selected, so the highlight
        // matches the content just set.
        for (int i = 0; i < m_toggleMenu.Length; ++i) {
            m_toggleMenu[i].value = false;
        }
        m_toggleMenu[0].value = true;
    }

    /// <summary>
    /// 메뉴 토글 이벤트.
    /// </summary>
    private void EventToggleMenu(GameObject _go)
    {
        for (int i = 0; i < m_toggleMenu.Length; ++i)
        {
            if (m_toggleMenu[i] == null)
            {
                continue;
            }

            if (m_toggleMenu[i].gameObject == _go)
            {
                // The toggle's index is cast to MenuState, so toggle 0 shows the current level and
                // toggle 1 the next level.
                m_scrSkillCont.Set(m_cSkill, m_nLv, (MenuState)((byte)i));
                break;
            }
        }
    }

    /// <summary>
    /// 닫기 버튼 이벤트.
    /// </summary>
    private void EventClose(GameObject _go)
    {
        // The popup is placed under the Popup root before it closes.
        MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Popup, this.gameObject);
        ClosePopup(false);
    }

    public override void OnEnter()
    {
        Debug.Log("OnEnter By Popup Skill Info.");
    }

    public override void OnExit()
    {
        Debug.Log("OnExit By Popup Skill Info.");
    }
}
