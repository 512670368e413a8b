/*
 * First step of age verification: it collects a birth year and month and passes them to the
 * confirmation popup.
 */
using UnityEngine;

public class UIPopup_AgeVerification01 : UIPopup
{
    [SerializeField]
    UIInput m_inputYear;
    [SerializeField]
    UILabel m_labelYear;

    [SerializeField]
    UIInput m_inputMonth;
    [SerializeField]
    UILabel m_labelMonth;

    [SerializeField]
    UIButton m_btnClose;
    [SerializeField]
    UIButton m_btnCancel;
    [SerializeField]
    UIButton m_btnOk;

    void Awake()
    {
        NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);
        NGUIExtensions.SetEventOnClick(m_btnCancel, EventClose);
        NGUIExtensions.SetEventOnClick(m_btnOk, EventOk);

        GlobalUtils.SetUISound(this.gameObject);
        NGUIExtensions.SoundCancel(m_btnClose);
    }

    public void Set()
    {
    }

    /// <summary>
    /// The values are parsed from the year and month label texts. If either fails to parse, the
    /// method returns and the popup stays open; on success it opens the second step with both
    /// values and closes itself.
    /// </summary>
    void EventOk(GameObject _go)
    {
        int nYear = 0;
        int nMonth = 0;
        try
        {
            nYear = int.Parse(m_labelYear.text);
            nMonth = int.Parse(m_labelMonth.text);
        }
        catch(System.Exception)
        {
            return;
        }

        UIPopup_AgeVerification02 cPopup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_AgeVerification02>(PopupType.AgeVerification02);
        if (null != cPopup)
            cPopup.Set(nYear, nMonth);

        ClosePopup();
    }

    void EventClose(GameObject _go)
    {
        ClosePopup();
    }
}
