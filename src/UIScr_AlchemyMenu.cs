/*
 * Renders one tab of the alchemy menu. Set stores the menu the tab stands for, shows or hides its
 * badge and picks its title, image state and limit-date marker. setSelect checks the toggle only
 * when the given menu matches, and a click reports the stored menu.
 */
using System;
using UnityEngine;

public class UIScr_AlchemyMenu : UIRecycleScrollItem
{
    [SerializeField] private UIToggle m_toggleMenu;
    [SerializeField] private UIStateToggle m_toggleImg;
    [SerializeField] private UILabel m_labelTitle;
    [SerializeField] private UIStateToggle m_toggleBadge;
    [SerializeField] private GameObject m_goLimitDate;

    private Action<AlchemyMenu> m_Action;
    /// <summary>
    /// Starts at End, which no case in Set handles, so a tab that was never set reports End.
    /// </summary>
    private AlchemyMenu m_eCurMenu = AlchemyMenu.End;

    void Awake()
    {
        NGUIExtensions.SetEventOnClick(m_toggleMenu, EventSelect);
        GlobalUtils.SetUISound(gameObject);
    }

    public void Set(AlchemyMenu _eMenu, bool _bIsBadge, Action<AlchemyMenu> _Action)
    {
        m_eCurMenu = _eMenu;
        m_Action = _Action;

        if (_bIsBadge)
        {
            m_toggleBadge.SetToggleState(1);
        }
        else
        {
            m_toggleBadge.SetToggleState(0);
        }

        // Hidden first so that a reused tab shows the limit date only for Super and DarkMatter.
        m_goLimitDate.SetActive(false);

        // Image states run 3, 2, 1, 0 for Super, DarkMatter, Level and Daily; any other value
        // leaves the previous title and image in place.
        switch (m_eCurMenu)
        {
            case AlchemyMenu.Super:
                m_labelTitle.text = SystemString.Get("word_alchemy_super_cash");
                m_toggleImg.SetToggleState(3);
                m_goLimitDate.SetActive(true);
                break;
            case AlchemyMenu.DarkMatter:
                m_labelTitle.text = SystemString.Get("word_alchemy_dark_matter");
                m_toggleImg.SetToggleState(2);
                m_goLimitDate.SetActive(true);
                break;
            case AlchemyMenu.Level:
                m_labelTitle.text = SystemString.Get("word_alchemy_level");
                m_toggleImg.SetToggleState(1);
                break;
            case AlchemyMenu.Daily:
                m_labelTitle.text = SystemString.Get("word_alchemy_daily");
                m_toggleImg.SetToggleState(0);
                break;
        }
    }

    public void setSelect(AlchemyMenu _eType)
    {
        if(m_eCurMenu == _eType)
        {
            m_toggleMenu.value = true;
        }
        else
        {
            m_toggleMenu.value = false;
        }
    }

    private void EventSelect(GameObject _go)
    {
        if (m_Action != null)
        {
            m_Action(m_eCurMenu);
        }
    }
}
