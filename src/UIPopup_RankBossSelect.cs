/*
 * A confirm popup for choosing a union boss. Set stores the action and fills the title and button
 * texts, OK runs the action and then closes, and the close and cancel buttons only close.
 */
using UnityEngine;

public class UIPopup_RankBossSelect : UIPopup
{
    [SerializeField]
    private UILabel m_labelTitle;

    [SerializeField]
    private UIButton m_btnClose;

    [SerializeField]
    private UIButton m_btnCancel;
    
    [SerializeField]
    private UILabel m_labelCancel;

    [SerializeField]
    private UIButton m_btnOk;

    [SerializeField]
    private UILabel m_labelOk;

    [SerializeField]
    private UIRecycleScrollView m_scrollView;
  
    private System.Action m_Action;

    private void Awake()
    {
        m_btnClose.SetEventOnClick(EventClose);
        m_btnCancel.SetEventOnClick(EventClose);
        m_btnOk.SetEventOnClick(EventOk);

        GlobalUtils.SetUISound(gameObject);
        m_btnCancel.SoundCancel();
        m_btnClose.SoundCancel();
    }
    
    /// <summary>
    /// The labels are filled only here, so this has to be called for the popup to show its texts. A
    /// null action makes OK just close.
    /// </summary>
    public void Set(System.Action _Action)
    {
        m_Action = _Action;

        m_labelOk.text = SystemString.Get("word_okay");
        m_labelCancel.text = SystemString.Get("word_cancel");

        m_labelTitle.text = SystemString.Get("word_union_boss_select");
    }

    private void cbBossUpdate(GameObject _go, int _nId)
    {

    }

    private void cbBossSelect()
    {
        Debug.Log("선택한 보스 : ");
    }

    void EventClose(GameObject _go)
    {
        ClosePopup();
    }

    void EventOk(GameObject _go)
    {
        if (m_Action != null)
            m_Action();

        ClosePopup();
    }
  
}
