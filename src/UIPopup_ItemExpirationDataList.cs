/*
 * Popup that shows an item's name, a pooled icon, two fixed tip texts and a scroll list meant for
 * expiration-date rows. Set fills the labels and the icon, then initialises the list, and OnExit
 * returns the icon to the pool. The close and OK buttons both just close the popup.
 */
using UnityEngine;

public class UIPopup_ItemExpirationDataList : UIPopup
{
    #region DECLEAR
    [SerializeField]
    UILabel     m_labelName         = null;

    [SerializeField]
    GameObject  m_goIconRoot        = null;

    [SerializeField]
    UILabel     m_labelTip01        = null;

    [SerializeField]
    UILabel     m_labelTip02        = null;

    [SerializeField]
    UIButton    m_btnClose          = null;
    [SerializeField]
    UIButton    m_btnOk             = null;
    [SerializeField]
    UILabel     m_labelOk           = null;

    [SerializeField]
    UIRecycleScrollView m_scrollView = null;
    #endregion

    #region PRIVATE_VALUE
    GameObject  m_goIcon            = null;
    ItemBase    m_cItem             = null;
    #endregion

    #region UNITY_FUNCTIONS
    void Awake()
    {
        NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);
        // OK behaves exactly like close; only the close button gets the cancel sound.
        NGUIExtensions.SetEventOnClick(m_btnOk, EventClose);
        GlobalUtils.SetUISound(gameObject);
        NGUIExtensions.SoundCancel(m_btnClose);
    }
    #endregion

    #region INHERITED FUNCTION
    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
        // Returns the icon to the pool if Set took one; the reference is cleared either way, so a
        // second OnExit does nothing.
        if (m_goIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", m_goIcon);
        }
        m_goIcon = null;
    }
    #endregion

    public void Set(ItemBase _cData)
    {
        m_cItem = _cData;

        m_labelName.text = _cData.Name;
        m_labelTip01.text = SystemString.Get("msg_expiration_date_tip_01");
        m_labelTip02.text = SystemString.Get("msg_expiration_date_tip_02");
        m_labelOk.text = SystemString.Get("word_ok");

        m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", m_goIconRoot);
        ItemIcon _scrIcon = m_goIcon.GetComponent<ItemIcon>();
        _scrIcon.SetDisplay(_cData, null);

        // The list is initialised with a row count of zero, and cbItemUpdate fills each row it is
        // given with Scr_ItemExpirationDateItem.
        m_scrollView.Init("UI/Prefab/Scr_ItemExpirationDateItem", 0, cbItemUpdate, true);
        m_scrollView.InitPosition(false); 
    }

    void cbItemUpdate(GameObject _go, int _nIndex)
    {
        UIScr_ItemExpirationDateItem _scrItem = _go.GetComponent<UIScr_ItemExpirationDateItem>();
        if (_scrItem != null)
        {
            _scrItem.Set(0, string.Empty);
        }
    }

    /// <summary>
    /// 닫기 이벤트
    /// </summary>
    /// <param name="_go"></param>
    void EventClose(GameObject _go)
    {
        ClosePopup();
    }
}
