using UnityEngine;

public class UIMsgBox : UIPopupScale 
{
    public GameObject goTitle = null;

    /// <summary>
    /// 확인버튼
    /// </summary>
    public GameObject goBtnOK = null;

    /// <summary>
    /// Yes Or No 버튼
    /// </summary>
    public GameObject goBtnYesno = null;

    /// <summary>
    /// 적용버튼
    /// </summary>
    public GameObject goBtnApply = null;

    /// <summary>
    /// 제목 
    /// </summary>
    public UILabel labelTitle = null;

    /// <summary>
    /// 내용
    /// </summary>
    public UILabel labelContents = null;

    /// <summary>
    /// yes button
    /// </summary>
    public UIButton btnYes = null;


    /// <summary>
    /// no button
    /// </summary>
    public UIButton btnNo = null;

    /// <summary>
    /// 확인 버튼
    /// </summary>
    public UIButton btnOK = null;

    /// <summary>
    /// 적용 버튼
    /// </summary>
    public UIButton btnApply = null;

    /// <summary>
    /// 취소 버튼
    /// </summary>
    public UIButton btnClose = null;

    /// <summary>
    /// yes button의 라벨
    /// </summary>
    public UILabel labelYes = null;

    /// <summary>
    /// no button의 라벨
    /// </summary>
    public UILabel labelNo = null;

    /// <summary>
    /// 확인버튼의 라벨
    /// </summary>
    public UILabel labelOK = null;

    /// <summary>
    /// 적용버튼의 라벨
    /// </summary>
    public UILabel labelApply = null;

    private MsgBoxInfo m_info;
   
    void Awake()
    {
        // OK and Apply share EventYes, and Close shares EventNo, so each box needs only two
        // callbacks.
        btnYes.AddEventOnClick(EventYes);
        btnNo.AddEventOnClick(EventNo);
        // These three buttons all call m_event1.
        btnOK.AddEventOnClick(EventYes);
        btnClose.AddEventOnClick(EventNo);
        btnApply.AddEventOnClick(EventYes);

        GlobalUtils.SetUISound(gameObject);

        btnNo.SoundCancel();
        btnClose.SoundCancel();
    }

    public void Set( MsgBoxInfo info )
    {
        m_info = info;

        ResetData();
    }

    /// <summary>
    /// 각각의 정보를 채운다
    /// </summary>
    void ResetData()
    {
        // An empty or null title hides the whole title object instead of showing a blank label.
        if (string.IsNullOrEmpty(m_info.m_title))
        {
            goTitle.SetActive(false);
        }
        else
        {
			goTitle.SetActive(true);
			labelTitle.text = m_info.m_title;
        }

        // 내용
        labelContents.text = m_info.m_msg;

        btnClose.gameObject.SetActive(m_info.m_useCloseBtn);

        // 버튼별 할것..
        switch (m_info.buttonType)
        {
            case MsgBoxButtonType.OK:
                labelOK.text = m_info.m_btn1;
                break;
            case MsgBoxButtonType.YesNo:
                // Only YesNo falls back to default labels; OkCancel and OK show m_btn1 and m_btn2
                // as given, even when empty.
                if (m_info.m_btn1 == null || m_info.m_btn1.Length == 0)
                    labelYes.text = "YES";
                else
                    labelYes.text = m_info.m_btn1;

                if (m_info.m_btn2 == null || m_info.m_btn2.Length == 0)
                    labelNo.text = "NO";
                else
                    labelNo.text = m_info.m_btn2;

                break;
            case MsgBoxButtonType.OkCancel:
                labelYes.text = m_info.m_btn1;
                labelNo.text = m_info.m_btn2;
                break;
            case MsgBoxButtonType.Apply:
                labelApply.text = m_info.m_btn1;
                break;
        }

        // OK and Apply have no separate cancel, so the close button, Android back and OnExit run
        // the same callback as confirm.
        if ((MsgBoxButtonType.OK == m_info.buttonType) || MsgBoxButtonType.Apply == m_info.buttonType)
        {
            m_info.m_event2 = m_info.m_event1;
        }

        // Default Setting
        goBtnOK.SetActive(MsgBoxButtonType.OK == m_info.buttonType);
        goBtnYesno.SetActive(MsgBoxButtonType.YesNo == m_info.buttonType || MsgBoxButtonType.OkCancel == m_info.buttonType);
        goBtnApply.SetActive(MsgBoxButtonType.Apply == m_info.buttonType);
    }

    /// <summary>
    /// 박스 닫음
    /// </summary>
    void SetHide()
    {
        // Callbacks are cleared before closing so OnExit, run while hiding, does not fire m_event2
        // a second time.
        m_info.m_event1 = null;
        m_info.m_event2 = null;
        ClosePopup(false);
    }

    void EventYes(GameObject go)
    {
        // 닫기전에 미리 붙잡아둬야 한다.

        OnMsgBoxEvent fngYes = m_info.m_event1;

        SetHide();

        if (null != fngYes)
        {
            // 이벤트에서 다시 적당한 이벤트를 넣는다.
            fngYes();
        }
    }

    void EventNo(GameObject go)
    {
        // 닫기전에 미리 붙잡아둬야 한다.
        OnMsgBoxEvent fngNo = m_info.m_event2;

        SetHide();

        if (null != fngNo)
        {
            // 이벤트에서 다시 적당한 이벤트를 넣는다.
            fngNo();
        }
    }

    public override void OnAndroidEscape()
    {
        // Android back acts like pressing No or Close.
        EventNo(null);
    }

    public override void OnExit()
    {
        OnMsgBoxEvent fngOnExit = m_info.m_event2;

        if (null != fngOnExit)
        {
            // 이벤트에서 다시 적당한 이벤트를 넣는다.
            m_info.m_event1 = null;
            m_info.m_event2 = null;

            fngOnExit();
        }
    }
}
