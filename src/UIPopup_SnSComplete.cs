/*
 * Confirms that an SNS account was linked or unlinked, then runs the caller's callback after the
 * popup closes. Set stores the callback and fills the labels, and both buttons lead to EventOk.
 */
using UnityEngine;

public class UIPopup_SnSComplete : UIPopup
{
    [SerializeField]
    private UILabel m_labelTitle = null;
    [SerializeField]
    private UILabel m_labelDesc01 = null;
    [SerializeField]
    private UILabel m_labelDesc02 = null;
    [SerializeField]
    private UIButton m_btnClose = null;
    [SerializeField]
    private UIButton m_btnOk = null;

    private System.Action m_acState = null;


    void Awake()
    {
        // Both buttons close the same way and then invoke the stored callback.
        m_btnClose.SetEventOnClick(EventOk);
        m_btnOk.SetEventOnClick(EventOk);

        GlobalUtils.SetUISound(this.gameObject);
        m_btnClose.SoundCancel();
    }

    public void Set(int _nConnIdx, bool isConnection, System.Action _acState)
    {
        m_acState = _acState;
        if(isConnection)
            m_labelTitle.text = SystemString.Get("word_sns_connection_complete");
        else
            m_labelTitle.text = SystemString.Get("word_sns_connection_complete_release");
        m_labelDesc02.text = SystemString.Get("msg_sns_save_account_tip");
        // Index 1 names Twitter and index 2 names Facebook; any other value leaves the first
        // description label unchanged.
        if(_nConnIdx == 1)
        {
            m_labelDesc01.text = SB.FormatStr(SystemString.Get("msg_sns_connection"), "Twitter");
        }
        else if(_nConnIdx == 2)
        {
            m_labelDesc01.text = SB.FormatStr(SystemString.Get("msg_sns_connection"), "Facebook");
        }
    }

    /// <summary>
    /// Ok버튼 눌렀을 때
    /// </summary>
    private void EventOk(GameObject _go)
    {
        // The callback is taken and cleared before closing, so it runs once per Set, after
        // ClosePopup, and a repeated click finds nothing to run.
        System.Action acState = m_acState;
        m_acState = null;
        ClosePopup(false);
        if(acState != null)
            acState();
    }
}
