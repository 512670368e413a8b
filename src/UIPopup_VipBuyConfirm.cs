/*
 * A confirmation popup for a VIP purchase. Awake binds the buy, cancel and close buttons once, and
 * OnEnter refreshes the localized title and button captions each time the popup is entered. Cancel
 * and close share one handler that only closes the popup.
 */
using UnityEngine;

public class UIPopup_VipBuyConfirm : UIPopup
{
    [SerializeField]
    private UILabel m_labelTitle;
    [SerializeField]
    private UILabel m_labelContent;
    [SerializeField]
    private UIButton m_btnCancle;
    [SerializeField]
    private UILabel m_labelCancel;
    [SerializeField]
    private UIButton m_btnBuyOk;
    [SerializeField]
    private UILabel m_labelBuyOk;
    [SerializeField]
    private UIButton m_btnClose;

    private void Awake()
    {
        m_btnBuyOk.SetEventOnClick(EventBuyOk);
        m_btnCancle.SetEventOnClick(EventClose);
        m_btnClose.SetEventOnClick(EventClose);

        GlobalUtils.SetUISound(gameObject);
        // These run after GlobalUtils.SetUISound has been applied to the whole popup, so the two
        // dismiss buttons end up with the cancel sound.
        m_btnCancle.SoundCancel();
        m_btnClose.SoundCancel();

    }

    public override void OnEnter()
    {
        Debug.Log("OnEnter By VIP Buy Confirm.");

        m_labelTitle.text = SystemString.Get("word_buy_confirm");
        m_labelCancel.text = SystemString.Get("word_cancel");
        m_labelBuyOk.text = SystemString.Get("word_buy_ok");
    }

    public override void OnExit()
    {
        Debug.Log("OnExit By VIP Buy Confirm.");
    }

    public void Set()
    {

    }

    private void EventBuyOk(GameObject _go)
    {

    }

    private void EventClose(GameObject _go)
    {
        ClosePopup();
    }
}
