/*
 * A VIP help popup whose OK and close buttons both just close it. Captions are filled in Set, not
 * in OnEnter, so the title and OK text appear only once the caller has called Set.
 */
using UnityEngine;

public class UIPopup_VipHelp : UIPopup
{
    [SerializeField]
    private UILabel m_labelTitle;
    [SerializeField]
    private UILabel m_labelContent;
    [SerializeField]
    private UIButton m_btnOk;
    [SerializeField]
    private UILabel m_labelOk;
    [SerializeField]
    private UIButton m_btnClose;

    private void Awake()
    {
        m_btnOk.SetEventOnClick(EventClose);
        m_btnClose.SetEventOnClick(EventClose);

        GlobalUtils.SetUISound(gameObject);
        // Only the close button gets the cancel sound, and OK is left as SetUISound configured it.
        m_btnClose.SoundCancel();

    }
    public override void OnEnter()
    {
        Debug.Log("OnEnter By VIP Help.");
    }

    public override void OnExit()
    {
        Debug.Log("OnExit By VIP Help.");
    }

    public void Set()
    {
        m_labelTitle.text = SystemString.Get("word_help");
        m_labelOk.text = SystemString.Get("word_ok");
    }

    private void EventClose(GameObject _go)
    {
        ClosePopup();
    }
}
