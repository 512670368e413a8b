/*
 * Asks the player to confirm a summon. Set fills the labels with the coin cost and stores a value
 * and a callback. OK passes that value to the callback and closes, while the cancel and close
 * buttons only close.
 */
using UnityEngine;

public class UIPopup_GachaSummonCheck : UIPopup
{

    [SerializeField]
    private UILabel         m_labelTitle;
    [SerializeField]
    private UILabel         m_labelDesc;

    [SerializeField]
    private UIButton          m_btnCancel;
    [SerializeField]
    private UILabel         m_labelCancel;

    [SerializeField]
    private UIButton          m_btnOk;
    [SerializeField]
    private UILabel         m_labelOk;

    [SerializeField]
    private UIButton          m_btnClose;


    private System.Action<int> m_Action;
    private int m_nValue;


    // Use this for initialization
    private void Awake()
    {

        m_btnCancel.SetEventOnClick(EventClose);
        m_btnOk.SetEventOnClick(EventOk);
        m_btnClose.SetEventOnClick(EventClose);
    }

    public void Set(int _nValue, int _nCoinType, int _nCoin, System.Action<int> _cb)
    {
        m_Action = _cb;
        m_labelTitle.text = SystemString.Get("word_ok2");
        string strDesc = null;
        // Coin type 1 or 2 picks the currency word that starts the description; any other type
        // leaves the description null.
        if (_nCoinType == 1)
        {
            strDesc = SB.Str(SystemString.Get("word_p_coin"), SB.FormatStr(SystemString.Get("msg_gacha_summon_using"), SB.NumberStr(_nCoin)));
        }
        else if (_nCoinType == 2)
        {
            strDesc = SB.Str(SystemString.Get("word_gamecoin"), SB.FormatStr(SystemString.Get("msg_gacha_summon_using"), SB.NumberStr(_nCoin)));
        }
        m_labelDesc.text = strDesc;
        m_labelCancel.text = SystemString.Get("word_cancel");
        m_labelOk.text = SystemString.Get("word_summon");

        m_nValue = _nValue;
    }

    #region Events

    /// <summary>
    /// The callback receives the value given to Set and runs before ClosePopup is called.
    /// </summary>
    void EventOk(GameObject _go)
    {
        if( m_Action != null )
            m_Action(m_nValue);

        ClosePopup();
    }

    void EventClose(GameObject _go)
    {
        ClosePopup();
    }

    #endregion

}
