/*
 * Shows the result of a cash purchase in one of two layouts chosen by Set. One is a VIP rank-up
 * layout with an effect panel and a full bar. The other is a progress layout showing how much more
 * must be paid to reach the next VIP row of the table. Set also stores an optional callback, which
 * any of the three close buttons runs before closing the popup.
 */
using UnityEngine;

public class UIPopup_VipRankUp : UIPopup
{
    [SerializeField]
    private UILabel m_labelBuyCoinMsg;
    [SerializeField]
    private UILabel m_labelAddMsg;
    [SerializeField]
    private UILabel m_labelPrevCoin;
    [SerializeField]
    private UILabel m_labelCurCoin;
    [SerializeField]
    private UILabel m_labelPrevVip;
    [SerializeField]
    private UILabel m_labelCurVip;
    [SerializeField]
    private UILabel[] m_labelIncreaseMsg;
    [SerializeField]
    private UILabel m_labelPrivilegeMsg;
    [SerializeField]
    private UILabel m_labelPrivilegeOk;
    [SerializeField]
    private UIButton m_btnClose;
    [SerializeField]
    private UIButton m_btnPrivilegeOk;
    [SerializeField]
    private UIButton m_btnOk;
    [SerializeField]
    private UIButton m_btnOk2;

    [SerializeField]
    private GameObject[] m_goMsgRoot;
    [SerializeField]
    private UILabel m_labelCurVip02;
    [SerializeField]
    private UILabel m_labelNeedStoneMsg;

    [SerializeField]
    private UIPanel m_panelVipUpEffect;
    [SerializeField]
    private UITweener m_tweenerFinish;
    [SerializeField]
    private UISlider m_sliderExp;

    /// <summary>
    /// This is assigned last in Set and run by EventClose, and a null value is skipped.
    /// </summary>
    private System.Action cbClose;

    private void Awake()
    {
        m_btnPrivilegeOk.SetEventOnClick(EventPrivilegeOk);
        m_btnOk.SetEventOnClick(EventClose);
        m_btnClose.SetEventOnClick(EventClose);
        m_btnOk2.SetEventOnClick(EventClose);
        m_tweenerFinish.SetOnFinished(EventEffectFinish);

        GlobalUtils.SetUISound(gameObject);
        m_btnClose.SoundCancel();

    }

    public override void OnEnter()
    {
        Debug.Log("OnEnter By VIP Rank Up.");
    }

    public override void OnExit()
    {
        Debug.Log("OnExit By VIP Rank Up.");
    }

    public void Set(int _nCurVip, long _nCurOwnCoin, long _nAddCoin, bool _bVipUp = true, System.Action cb = null)
    {
        m_labelBuyCoinMsg.text = SystemString.Get("msg_buy_cash");
        m_labelAddMsg.text = SB.FormatStr(SystemString.Get("msg_add_cash"), _nAddCoin);
        // The previous balance is derived from the current one: 500 owned after adding 100 shows
        // 400 before.
        m_labelPrevCoin.text = SB.NumberStr(_nCurOwnCoin - _nAddCoin);
        m_labelCurCoin.text = SB.NumberStr(_nCurOwnCoin);
        m_labelIncreaseMsg[0].text = SystemString.Get("msg_from");

        if (_bVipUp == false)
        {
            m_panelVipUpEffect.gameObject.SetActive(false);
            m_goMsgRoot[0].SetActive(false);
            m_goMsgRoot[1].SetActive(true);

            m_labelPrevVip.text = string.Format("VIP{0}", _nCurVip);

            // If the next VIP row is not found, the else branch shows the current rank with an
            // empty need message and leaves the slider as it was.
            master_vipRow row = Singleton<TableManager>.Instance.vipList.GetRow(_nCurVip + 1);
            if (row != null)
            {
                // The remaining payment is the next row's total threshold minus the account's
                // lifetime total paid, e.g. 3000 - 1800 = 1200.
                long uptoRank = row.total_pf_coin_1 - MonoSingleton<AccountManager>.Instance.Cash_TotalPaid;
                m_labelNeedStoneMsg.text = SB.FormatStr(SystemString.Get("msg_buy_stone_vip_up"), uptoRank);
                m_labelCurVip02.text = string.Format("VIP{0}", row.id);

                // Above VIP 0 the bar shows progress within the current band. With thresholds of
                // 1000 for the current row and 3000 for the next, and 1800 paid, 800 / 2000 fills
                // it to 0.4. At VIP 0 it is simply total paid over the first threshold.
                if (_nCurVip > 0)
                {
                    master_vipRow curRow = Singleton<TableManager>.Instance.vipList.GetRow(_nCurVip);
                    long allRank = row.total_pf_coin_1 - curRow.total_pf_coin_1;
                    long curRank = MonoSingleton<AccountManager>.Instance.Cash_TotalPaid - curRow.total_pf_coin_1;
                    setSlider(curRank, allRank);
                }
                else
                {
                    setSlider(MonoSingleton<AccountManager>.Instance.Cash_TotalPaid, row.total_pf_coin_1);
                }
            }
            else
            {
                m_labelCurVip02.text = string.Format("VIP{0}", _nCurVip);
                m_labelNeedStoneMsg.text = string.Empty;
            }
        }
        else
        {
            m_panelVipUpEffect.gameObject.SetActive(true);
            // The effect is drawn one layer above the popup's own depth.
            m_panelVipUpEffect.depth = m_depth + 1;
            
            m_goMsgRoot[0].SetActive(true);
            m_goMsgRoot[1].SetActive(false);

            m_labelNeedStoneMsg.text = string.Empty;
            m_btnOk2.gameObject.SetActive(false);

            // The rank-up layout always shows a full bar.
            setSlider(100, 100);

            m_labelPrevVip.text = string.Format("VIP{0}", _nCurVip);
            // The new rank is read from the account's page data, not from the arguments, so it
            // must already be updated when Set runs.
            m_labelCurVip.text = string.Format("VIP{0}", MonoSingleton<AccountManager>.Instance.MyPageData.vip);
            m_labelIncreaseMsg[1].text = SystemString.Get("msg_rank_up");
            m_labelPrivilegeMsg.text = SystemString.Get("msg_get_privilege");
            m_labelPrivilegeOk.text = SystemString.Get("msg_privilege_ok");
        }

        cbClose = cb;
    }

    // vip 랭크 현재 퍼센티지 
    private void setSlider(float fMin, float fMax)
    {
        // Callers pass progress and span, and the slider takes their ratio directly.
        float res = fMin/fMax;
        m_sliderExp.value = res;
    }

    private void EventEffectFinish()
    {
        // m_tweenerFinish calls this once its tween ends, as bound in Awake.
        m_panelVipUpEffect.gameObject.SetActive(false);
    }

	/// <summary>
	/// This only switches the screen state. It neither runs cbClose nor closes this popup itself.
	/// </summary>
	private void EventPrivilegeOk(GameObject _go)
	{
		// Change to Vip Benefit Screen.
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Vip);
	}

    private void EventClose(GameObject _go)
    {
        if (cbClose != null)
            cbClose();

        ClosePopup();
    }
}
