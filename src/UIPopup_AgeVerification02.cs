/*
 * Second step of age verification: it shows the entered year and month with the computed age and,
 * on OK, sends the birthday to the server.
 */
using UnityEngine;
using System;

public class UIPopup_AgeVerification02 : UIPopup
{
    [SerializeField]
    UILabel m_labelDesc01;
    [SerializeField]
    UILabel m_labelDesc02;
    [SerializeField]
    UIButton m_btnClose;
    [SerializeField]
    UIButton m_btnCancel;
    [SerializeField]
    UIButton m_btnOk;

    string birthday = string.Empty;

    void Awake()
    {
        NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);
        NGUIExtensions.SetEventOnClick(m_btnCancel, EventClose);
        NGUIExtensions.SetEventOnClick(m_btnOk, EventOk);

        GlobalUtils.SetUISound(this.gameObject);
        NGUIExtensions.SoundCancel(m_btnClose);
    }

    /// <summary>
    /// The age is computed by adding the elapsed time since the 1st of the birth month to year 1.
    /// Subtracting 1 from the resulting year gives full years: a span just under 20 years lands in
    /// year 20, giving 19.
    /// </summary>
    public void Set(int _nYear, int _nMonth)
    {
        DateTime standard = new DateTime(1, 1, 1);
        DateTime now = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
        DateTime birthDate = new DateTime(_nYear, _nMonth, 1);

        int age = 0;
        TimeSpan ts = now - birthDate;
        DateTime span = standard + ts;
        age = span.Year - 1;
        m_labelDesc01.text = SB.FormatStr(SystemString.Get("msg_year_month_age"), _nYear, _nMonth, age);
        m_labelDesc02.text = SystemString.Get("msg_question_mistake");

        // Stored as midnight on the first of the month and sent by EventOk.
        birthday = birthDate.ToString("yyyy-MM-dd HH:mm:ss");
    }

    void EventOk(GameObject _go)
    {
        TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coPlayerUpdateBirthday(birthday));
        ClosePopup();
    }

    void EventClose(GameObject _go)
    {
        ClosePopup();
    }
}
