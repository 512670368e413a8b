/*
 * One row of a ranking list. Set first clears every label and hides every type panel. It then
 * shows the rank as an icon for the top five or as a number, highlights the local player's own
 * row, and fills either the group-power labels or the unit-power labels depending on the ranking
 * type.
 */
using UnityEngine;

public class UIScr_RankItem : UIRecycleScrollItem
{
    #region SerializeField
    /// <summary>
    /// One panel per RankType, indexed by the enum's int value, so the array order must follow the
    /// enum.
    /// </summary>
    [SerializeField] private    GameObject[]    m_goType            = null;
    [SerializeField] private    GameObject      m_goSelected        = null;
    [SerializeField] private    UIStateToggle   m_toggleIconRank    = null;
    [SerializeField] private    UILabel         m_labelRank         = null;
    [SerializeField] private    UISprite        m_spriteChaIcon     = null;
    [SerializeField] private    UILabel         m_labelPlayerName_01  = null;
    [SerializeField] private    UILabel         m_labelTotalPowerTitle  = null;
    [SerializeField] private    UILabel         m_labelTotalPower   = null;

    [SerializeField] private    UILabel         m_labelPowerTitle   = null;
    [SerializeField] private    UILabel         m_labelPower        = null;

    [SerializeField] private    UILabel         m_labelPlayerLevel  = null;
    [SerializeField] private    UILabel         m_labelPlayerName_02  = null;
    [SerializeField] private    UIButton        m_btnUnitDetail     = null;
    #endregion SerializeField

    #region variable
    private  RankData                   m_cData         = null;
    #endregion variable

    #region UNITY_FUNC
    void Awake()
    {
        m_btnUnitDetail.SetEventOnClick( EventUnitDetail );
    }
    #endregion UNITY_FUNC

    /// <summary>
    /// Clears both label sets because Set fills only one of them, so a recycled row would otherwise
    /// keep text from a different RankType.
    /// </summary>
    private void    setInitUI()
    {
        m_labelPlayerName_01.text       = string.Empty;
        m_labelTotalPowerTitle.text     = string.Empty;
        m_labelTotalPower.text          = string.Empty;

        m_labelPlayerName_02.text       = string.Empty;
        m_labelPlayerLevel.text         = string.Empty;

        m_labelPowerTitle.text          = string.Empty;
        m_labelPower.text               = string.Empty;
        
        for( int i = 0; i < m_goType.Length; i++ )
        {
            m_goType[ i ].SetActive( false );
        }
        m_goSelected.SetActive( false );
    }

    //////////////////////////////////////////////////////////////////////
    //
    // アイテム作成
    //

    public  void    Set( RankingScreen.RankType _eType, RankData _cData )
    {
        setInitUI();
        m_cData     = _cData;

        // Ranks up to 5 use the icon toggle with state rank − 1, so rank 1 → state 0 and rank 5 →
        // state 4; higher ranks hide the icon and print the number.
        if( m_cData.rank <= 5 )
        {
            m_toggleIconRank.gameObject.SetActive( true );
            m_toggleIconRank.SetToggleState( m_cData.rank - 1 );
            m_labelRank.text    = string.Empty;
        }
        else
        {
            m_toggleIconRank.gameObject.SetActive( false );
            m_labelRank.text    = m_cData.rank.ToString();
        }

        // The row is highlighted only when the id matches the logged-in user and player_type is 0;
        // an entry with the same id but another player_type is not.
        if( m_cData.player_id == MonoSingleton<AccountManager>.Instance.UserID 
         && m_cData.player_type == 0 )
        {
            m_goSelected.SetActive( true );
        }
        else
        {
            m_goSelected.SetActive( false );
        }

        ItemIconManager.SetCharIcon( m_spriteChaIcon, m_cData.recommend_unit_id );

        // Shows only the panel for this type; the panels for the other types were hidden by
        // setInitUI.
        m_goType[ (int)_eType ].SetActive( true );

        switch( _eType )
        {
            // Both group rankings fill the first label set with the name and total_power under the
            // group power title.
            case RankingScreen.RankType.Colosseo:
            case RankingScreen.RankType.Deck_Power:
                // 総合値
                m_labelPlayerName_01.text   = m_cData.name;

                string  strTPower       = string.Format( "{0} :", SystemString.Get( "word_group_power" ) );
                m_labelTotalPowerTitle.text = strTPower;
                m_labelTotalPower.text      = SB.NumberStr( m_cData.total_power );
                break;

            // Both unit rankings fill the second label set with name and level, and also show
            // total_power, here under the unit power title.
            case RankingScreen.RankType.Unit_Best_Power:
            case RankingScreen.RankType.Unit_Power:
                // 個別.
                m_labelPlayerName_02.text   = m_cData.name;
                m_labelPlayerLevel.text     = SB.Str( m_cData.level );

                string  strUPow         = string.Format( "{0} :", SystemString.Get( "word_unit_power" ) );
                m_labelPowerTitle.text      = strUPow;
                m_labelPower.text           = SB.NumberStr( m_cData.total_power );
                break;
        }
    }

    //////////////////////////////////////////////////////////////////////
    //
    // 押下
    //
    #region Events

    // ユニットのイメージ詳細
    private void    EventUnitDetail( GameObject _go )
    {
    }
    //
    #endregion Events
}
