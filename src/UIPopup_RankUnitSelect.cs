/*
 * Lets the player pick one of their units from a recycling scroll list of every owned unit. Set
 * copies the unit collection into a list and sizes the scroll view to it. The scroll view then
 * calls cbUnitUpdate with a slot and a list index to fill each icon. Tapping an icon passes that
 * unit to the stored action and closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_RankUnitSelect : UIPopup
{
    [SerializeField]
    private UILabel m_labelTitle;

    [SerializeField]
    private UIButton m_btnClose;

    [SerializeField]
    private UIRecycleScrollView m_scrollView;
    
    private List<UnitData> m_listUnit;
    private List<CharIcon> m_listIconUnit;
    private UnitData m_cSelectUnitData;

    private System.Action<UnitData> m_Action;


    private void Awake()
    {
        m_btnClose.SetEventOnClick(EventClose);

        GlobalUtils.SetUISound(gameObject);
        m_btnClose.SoundCancel();
    }

    public void Set(UnitData _cData, System.Action<UnitData> _Action)
    {
        m_Action = _Action;
        m_cSelectUnitData = _cData;

        m_labelTitle.text = SystemString.Get("word_unit_select");

        m_listIconUnit = new List<CharIcon>();
        // The list is a copy taken at Set time, so scroll indexes keep pointing at the same units
        // while the popup is open.
        m_listUnit = new List<UnitData>(MonoSingleton<CharacterDataProcess>.Instance.CharList.Values);
        m_scrollView.Init("UI/Prefab/Ico_CharaIcon", m_listUnit.Count, cbUnitUpdate);
        m_scrollView.InitPosition(false);
        // Keeps the scroll panel one depth above the popup's own m_depth so the icons draw over
        // it.
        m_scrollView.panel.depth = m_depth + 1;
    }

    private void cbUnitUpdate(GameObject _go, int _nId)
    {
        CharIcon cUnitIcon = _go.GetComponent<CharIcon>();
        if (cUnitIcon != null)
        {
                // _nId is the list index from the scroll view and stays below the count passed to
                // Init.
                cUnitIcon.Set(m_listUnit[_nId], cbUnitSelect, null);
            cUnitIcon.SetSize(0.95f);
            m_listIconUnit.Add(cUnitIcon);
        }
    }


    private void cbUnitSelect(UnitData _cData)
    {
        Debug.Log("선택한 유닛 : " + _cData.Data.id);
        m_cSelectUnitData = _cData;
        // The action runs only for a non-null unit, but the popup closes either way.
        if (m_cSelectUnitData != null)
        {
            if(m_Action != null)
                m_Action(m_cSelectUnitData);
        }

        ClosePopup();
    }

    void EventClose(GameObject _go)
    {
        ClosePopup();
    }

    void EventOk(GameObject _go)
    {
        if (m_cSelectUnitData != null)
        {         
            if(m_Action != null)
                m_Action(m_cSelectUnitData);
        }
        ClosePopup();
    }

 

}
