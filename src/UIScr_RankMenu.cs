/*
 * One tab of the ranking menu: Set stores the RankType and callback, picks the label and icon for
 * that type, and a click reports the stored type through the callback.
 */
using UnityEngine;

public class UIScr_RankMenu : UIRecycleScrollItem
{
    #region SerializeField
    [SerializeField] private    UIToggle        m_toggle        = null;
    [SerializeField] private    UIStateToggle   m_toggleIcon    = null;
    [SerializeField] private    UIButton        m_btnSelect     = null;
    [SerializeField] private    UILabel         m_labelSelect   = null;
    #endregion SerializeField

    #region variable
    private RankingScreen.RankType m_eType;
    private System.Action<RankingScreen.RankType>   m_Action    = null;
    #endregion variable

    #region UNITY_FUNC
    void Awake()
    {
        m_btnSelect.SetEventOnClick( EventSelect );
        GlobalUtils.SetUISound( gameObject );
    }
    #endregion UNITY_FUNC

    //////////////////////////////////////////////////////////////////////
    //
    // 初期化
    //

    public  void    Set( RankingScreen.RankType _eType, System.Action<RankingScreen.RankType>   _Action )
    {
        m_eType     = _eType;
        m_Action    = _Action;

        // Each tab is reset to unchecked and only the Colosseo tab is then checked, making it the
        // default selection whenever the menu is built.
        m_toggle.value  = false;

        switch( m_eType )
        {
            case RankingScreen.RankType.Colosseo:
                m_toggle.value  = true;
                m_labelSelect.text  = SystemString.Get( "screen_pvp_top" );
                break;

            case RankingScreen.RankType.Deck_Power:
                // The Deck_Power label joins the PvP top text with the group power word.
                m_labelSelect.text  = SB.Str( SystemString.Get( "screen_pvp_top" ), SystemString.Get( "word_group_power" ) );
                break;

            case RankingScreen.RankType.Unit_Best_Power:
                m_labelSelect.text  = SystemString.Get( "word_unit_all" );
                break;

            case RankingScreen.RankType.Unit_Power:
                m_labelSelect.text  = SystemString.Get( "word_unit_individual" );
                break;
        }

        // The icon state is the enum's int value, so icon states must be laid out in RankType
        // order.
        m_toggleIcon.SetToggleState( (int)m_eType );
    }

    //////////////////////////////////////////////////////////////////////
    //
    // 押下
    //
    #region Events

    private void    EventSelect( GameObject _go )
    {
        // With no callback set, a click is ignored.
        if( m_Action != null )
        {
            m_Action( m_eType );
        }
    }
    #endregion Events
}
