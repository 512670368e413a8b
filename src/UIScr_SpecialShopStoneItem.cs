/*
 * One currency pack in the special shop. Set hides all markers, then picks the image and bonus
 * badge from a fixed table keyed by pack id, fills name and price, and builds a formatted sale
 * period. The period is shown only when both dates are present and the end falls before 2030. The
 * select button passes true and the row to the callback, and is subscribed only while the row is
 * enabled.
 */
using UnityEngine;

public class UIScr_SpecialShopStoneItem : UIRecycleScrollItem
{
    #region SerializeField
    [SerializeField] private UILabel        m_labelName         = null;
    [SerializeField] private UILabel        m_labelPeriod         = null;
    [SerializeField] private    GameObject  m_goSoldOut         = null;
    [SerializeField] private    GameObject  m_goNew             = null;
    [SerializeField] private    GameObject  m_goSale            = null;
    [SerializeField] private    UILabel     m_labelSaleNum      = null;
    [SerializeField] private    GameObject[] m_goEventType      = null;
    [SerializeField] private    UILabel     m_labelBonusCnt     = null;
    [SerializeField] private    UILabel         m_labelPrice        = null;
    [SerializeField] private    UIStateToggle   m_toggleImg         = null;
    [SerializeField] private    UIButton_Custom m_btnSelect         = null;
    #endregion SerializeField

    #region variable
    private master_special_shop_item_packRow m_cData = null;
    private System.Action<bool, master_special_shop_item_packRow>  m_Action = null;

    #endregion variable

    #region UNITY_FUNC
    /// <summary>
    /// Subscribing here and removing in OnDisable keeps a pooled row from holding the handler and
    /// avoids adding it twice on repeated enables.
    /// </summary>
    void OnEnable()
    {
        m_btnSelect.m_ActionClick += EventClick;
    }

    void OnDisable()
    {
        m_btnSelect.m_ActionClick -= EventClick;
    }
    #endregion UNITY_FUNC

    //////////////////////////////////////////////////////////////////////
    //
    // アイテム作成
    //

    public  void    Set( master_special_shop_item_packRow _cData, System.Action<bool, master_special_shop_item_packRow> _Action )
    {
        m_cData = _cData;
        m_Action    = _Action;

        // Every marker starts hidden on each Set so a recycled row does not keep markers from the
        // previous pack.
        m_goSoldOut.SetActive(false);
        m_goNew.SetActive(false);
        m_goSale.SetActive(false);
        m_labelSaleNum.text = string.Empty;
        for( int i = 0; i < m_goEventType.Length; i++ )
        {
            m_goEventType[i].SetActive(false);
        }

        int id = m_cData.id;

        // Ids 1 to 9 are mapped here: id 1 uses image 0, ids 2 and 3 use image 1 without a bonus,
        // and ids 4 to 9 also show the first event marker with a fixed bonus count, for example id
        // 6 uses image 2 with 65. Other ids keep the image and bonus text the recycled row already
        // had.
        switch (id)
        {
            case 1:
                m_toggleImg.SetToggleState( 0 );
                break;
            case 2:
            case 3:
                m_toggleImg.SetToggleState( 1 );
                break;
            case 4:
                m_toggleImg.SetToggleState( 1 );
                m_goEventType[0].SetActive(true );
                m_labelBonusCnt.text = SB.FormatStr( SystemString.Get( "word_count" ), 10 );
                break;
            case 5:
                m_toggleImg.SetToggleState( 1 );
                m_goEventType[0].SetActive(true );
                m_labelBonusCnt.text = SB.FormatStr( SystemString.Get( "word_count" ), 35 );
                break;
            case 6:
                m_toggleImg.SetToggleState( 2 );
                m_goEventType[0].SetActive(true );
                m_labelBonusCnt.text = SB.FormatStr( SystemString.Get( "word_count" ), 65 );
                break;
            case 7:
                m_toggleImg.SetToggleState( 2 );
                m_goEventType[0].SetActive(true );
                m_labelBonusCnt.text = SB.FormatStr( SystemString.Get( "word_count" ), 110 );
                break;
            case 8:
                m_toggleImg.SetToggleState( 2 );
                m_goEventType[0].SetActive(true );
                m_labelBonusCnt.text = SB.FormatStr( SystemString.Get( "word_count" ), 160 );
                break;
            case 9:
                m_toggleImg.SetToggleState( 2 );
                m_goEventType[0].SetActive(true );
                m_labelBonusCnt.text = SB.FormatStr( SystemString.Get( "word_count" ), 220 );
                break;
        }

        m_labelName.text    = m_cData.name;

        m_labelPrice.text   = SB.Str( "￥", m_cData.selling_token_count.ToString() );

        string  strTerm = string.Empty;
        // The period is built only when both dates are present; a missing one leaves the label
        // blank.
        if( !string.IsNullOrEmpty( m_cData.selling_start_datetime ) && !string.IsNullOrEmpty( m_cData.selling_end_datetime ) )
        {
            var startDiffTime   = System.DateTime.Parse( m_cData.selling_start_datetime );
            var endDiffTime     = System.DateTime.Parse( m_cData.selling_end_datetime );

            // An end year of 2030 or later is treated as an open-ended sale, so no period is
            // shown.
            if( endDiffTime.Year < 2030 )
            {
                // label_from_to receives ten values, start then end, each as year, month, day,
                // hour and minute; all parts except the year are padded to two digits, so month 3
                // becomes "03".
                strTerm = string.Format( SystemString.Get( "label_from_to" ) ,
                                         startDiffTime.Year, startDiffTime.Month.ToString( "00" ), startDiffTime.Day.ToString( "00" ), startDiffTime.Hour.ToString( "00" ), startDiffTime.Minute.ToString( "00" ),
                                         endDiffTime.Year, endDiffTime.Month.ToString( "00" ), endDiffTime.Day.ToString( "00" ), endDiffTime.Hour.ToString( "00" ), endDiffTime.Minute.ToString( "00" )
                                       );
            }
            else
            {
                strTerm = string.Empty;
            }
        }
        m_labelPeriod.text  = strTerm;
    }

    //////////////////////////////////////////////////////////////////////
    //
    // 押下
    //
    #region Events

    private void    EventClick()
    {
        // With no callback set, a click is ignored.
        if( m_Action != null )
        {
            m_Action( true, m_cData );
        }
    }
    //
    #endregion Events
}
