/*
 * Shows the popup after a facility is created or upgraded. Set picks the mode by testing
 * facility_level == 1. Create mode shows the name, level and description. Upgrade mode shows the
 * previous and next level and, for each effect type, before/after values read from GetStat. Set
 * then takes a pooled icon, names its image from img_icon and the level capped at 5, and stores
 * the caller's callback. That callback gets null when a create popup closes, and gets Data when
 * the detail button is pressed after the tutorial is complete.
 */
using UnityEngine;



public class UIPopup_FacilityEvent : UIPopup 
{
    #region define
    /// <summary>
    /// Caps the level suffix of the icon image; for example, level 7 uses "_05.png".
    /// </summary>
    private const int max_resource_level = 5;
    #endregion

    #region inspector
    public UIButton btnClose;

    public GameObject goCreate;
    public GameObject goUpdate;

    public UILabel labelTitle;
    public UILabel labelDesc;
    public UILabel labelName;
    public UILabel labelLevel;

    public UIButton btnDetail;
    public UIButton btnOk;

    public UILabel labelUpgrade_PrevLv;
    public UILabel labelUpgrade_NextLv;

    public UILabel labelUpgrade_NameEffect01;
    public UILabel labelUpgrade_PrevEffect01;
    public UILabel labelUpgrade_NextEffect01;
    public GameObject goUpgrade_Arraw01;
    public UILabel labelUpgrade_PerHour;

    public UILabel labelUpgrade_NameEffect02;
    public UILabel labelUpgrade_PrevEffect02;
    public UILabel labelUpgrade_NextEffect02;
    public GameObject goUpgrade_Arraw02;
    public Transform tsmFacilityIcon;
    #endregion

    #region fields
    private GameObject goFacilityIcon;
    private FacilityIcon facilityIcon;
    /// <summary>
    /// Invoked with null by EventClose in create mode and with Data by EventDetail.
    /// </summary>
    private System.Action<FacilityData> cbClose;

    /// <summary>
    /// Set assigns this, and EventClose reads it to decide whether to notify the caller.
    /// </summary>
    private bool isCreate;
    private FacilityData Data;
    #endregion

    void Awake()
    {
        btnClose.SetEventOnClick( EventClose );
        btnOk.SetEventOnClick( EventClose );
        btnDetail.SetEventOnClick( EventDetail );

        GlobalUtils.SetUISound ( this.gameObject );
    }

    /// <summary>
    /// Returns the pooled icon when the popup exits, so the pool gets it back.
    /// </summary>
    public override void OnExit()
    {
        if( goFacilityIcon != null )
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/Ico_FacilityIcon", goFacilityIcon, false );
            goFacilityIcon = null;
        }
    }

    public void Set( FacilityData data, System.Action<FacilityData> cb )
    {
        Data = data;
        // Level 1 is treated as just created; any higher level means the facility was upgraded.
        isCreate = data.serverData.Data.facility_level == 1;

        goCreate.SetActive( isCreate );
        goUpdate.SetActive( !isCreate );
        if( isCreate )
        {
            labelTitle.text = SystemString.Get( "msg_create_facility" );
            labelLevel.text = SB.Str(data.serverData.Data.facility_level);
            labelName.text = data.serverData.Base.name;
            labelDesc.text = data.serverData.Base.description;
        }
        else
        {
            labelTitle.text = SystemString.Get( "msg_upgrade_facility" );
            // Example: facility_level 3 shows previous level 2 and next "Lv3". GetStat is called
            // with indices 1 and 2, one below each shown level. Level 1 never reaches this branch.
            int nLevel = data.serverData.Data.facility_level - 1;
            int nNextLevel = data.serverData.Data.facility_level;
            int nLevelO = nLevel - 1;
            // Keeps the stat index from going negative.
            if( nLevelO < 0 ) nLevelO = 0;
            int nNextLevelO = nNextLevel - 1;
            if( nLevelO < 0 ) nLevelO = 0;
            labelUpgrade_PrevLv.text = SB.Str(nLevel);
            labelUpgrade_NextLv.text = SB.Str("Lv",nNextLevel);
            // The effect_type string maps to the enum. Types not listed leave the upgrade labels
            // unchanged.
            switch( GD.FacilityEffectType.toEnum( data.serverData.Base.effect_type ) )
            {
            case FacilityEffectType.production:
                labelUpgrade_NameEffect01.text = SystemString.Get( "word_production_value" );
                labelUpgrade_NameEffect02.text = SystemString.Get( "word_storage_value" );
                // Multiplies the per-minute stat by 60 for an hourly figure with two decimals; for
                // example, 0.5 shows "30.00".
                labelUpgrade_PrevEffect01.text = SB.Str(string.Format( "{0:F2}", ( data.serverData.GetStat( nLevelO ) *60f ) )); 
        		// GetStat already includes the base per-minute amount, so the next value is converted
        		// the same way as the previous one.
        		labelUpgrade_NextEffect01.text = SB.FormatStr( SystemString.Get( "label_facility_production_value" ),
                                                      string.Format( "{0:F2}",( data.serverData.GetStat( nNextLevelO ) ) * 60f )); 
                // The storage amount is shown only as a current value, with no next value and the
                // second arrow hidden.
                labelUpgrade_PrevEffect02.text = SB.Str(data.serverData.Base.product_store_amount); 
        		labelUpgrade_NextEffect02.text = string.Empty;
                goUpgrade_Arraw01.SetActive( true );
                goUpgrade_Arraw02.SetActive( false );
                break;
            case FacilityEffectType.contents_unlock:
                // Unlock facilities have no numeric effect, so every effect label is blanked and
                // both arrows hidden.
                labelUpgrade_NameEffect01.text = string.Empty; 
        		labelUpgrade_PrevEffect01.text = string.Empty;
        		labelUpgrade_NextEffect01.text = string.Empty;
                goUpgrade_Arraw01.SetActive( false );
                labelUpgrade_NameEffect02.text = string.Empty; 
        		labelUpgrade_PrevEffect02.text = string.Empty;
        		labelUpgrade_NextEffect02.text = string.Empty;
                goUpgrade_Arraw02.SetActive( false );
                break;  
            case FacilityEffectType.storage:
                labelUpgrade_NameEffect01.text = SystemString.Get( "word_storage_value" ); 
                // Storage values are shown as GetStat returns them, with no unit conversion.
                labelUpgrade_PrevEffect01.text = SB.Str(data.serverData.GetStat( nLevelO )); 
                labelUpgrade_NextEffect01.text = SB.Str(data.serverData.GetStat( nNextLevelO )); 
                labelUpgrade_NameEffect02.text = string.Empty; 
                labelUpgrade_PrevEffect02.text = string.Empty;
                labelUpgrade_NextEffect02.text = string.Empty;
                goUpgrade_Arraw01.SetActive( true );
                goUpgrade_Arraw02.SetActive( false );
                break;  
            case FacilityEffectType.unit_status_buff:
                // The effect name comes from the str_jp column of the skillstringList row for
                // buff_status_type.
                string nameEffect01 = Singleton<TableManager>.Instance.skillstringList.GetRow(data.serverData.Base.buff_status_type).str_jp;
                labelUpgrade_NameEffect01.text = nameEffect01; 
        		labelUpgrade_PrevEffect01.text = SB.Str(string.Format( "{0:F3}",data.serverData.GetStat( nLevelO ).ToString("##.#")));
        		labelUpgrade_NextEffect01.text = SB.FormatStr( SystemString.Get( "label_facility_buff_value" ),
                                                	string.Format( "{0:F3}",data.serverData.GetStat( nNextLevelO ).ToString("##.#")) );
                labelUpgrade_NameEffect02.text = string.Empty; 
                labelUpgrade_PrevEffect02.text = string.Empty; 
                labelUpgrade_NextEffect02.text = string.Empty ;
                goUpgrade_Arraw01.SetActive( true );
                goUpgrade_Arraw02.SetActive( false );
                break;
            case FacilityEffectType.max_value_up:
                string nameEffect02 = Singleton<TableManager>.Instance.skillstringList.GetRow(data.serverData.Base.max_up_param).str_jp;
                labelUpgrade_NameEffect01.text = nameEffect02; 
        		// The cast to int truncates; for example, 12.9 shows "12".
        		labelUpgrade_PrevEffect01.text = SB.Str(string.Format( "{0}",(int)(data.serverData.GetStat( nLevelO ))));
        		labelUpgrade_NextEffect01.text = SB.FormatStr( SystemString.Get( "label_facility_param_value" ),
                                                	string.Format( "{0}",(int)(data.serverData.GetStat( nNextLevelO ))) );
                labelUpgrade_NameEffect02.text = string.Empty; 
                labelUpgrade_PrevEffect02.text = string.Empty; 
                labelUpgrade_NextEffect02.text = string.Empty ;
                goUpgrade_Arraw01.SetActive( true );
                goUpgrade_Arraw02.SetActive( false );
                break;
            }
        }
        // The name is applied in both modes.
        labelName.text = data.serverData.Base.name;

        // Any icon from an earlier Set goes back to the pool first, so repeated calls keep only
        // one pooled icon.
        if( goFacilityIcon != null )
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/Ico_FacilityIcon", goFacilityIcon, false );
            goFacilityIcon = null;
        }
        goFacilityIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/Ico_FacilityIcon", tsmFacilityIcon );
        facilityIcon = goFacilityIcon.GetComponent<FacilityIcon>();

        string sFacilityIconName = string.Empty;
            // Example: img_icon "x" at level 3 gives "x_03.png", and levels above 5 use "_05".
            sFacilityIconName = SB.Str( data.serverData.Base.img_icon, "_"
                                       ,data.serverData.Data.facility_level <= max_resource_level ? data.serverData.Data.facility_level.ToString("D2") : max_resource_level.ToString("D2")
                                       ,".png" );
        Debug.Log(sFacilityIconName);
        facilityIcon.Set( sFacilityIconName );

        cbClose = cb;
    }

    void EventClose( GameObject go )
    {
        // Only create mode notifies the caller on close; upgrade mode just closes.
        if( isCreate && cbClose != null )
        {
            cbClose.Invoke( null );
        }

        ClosePopup();
    }

    void EventDetail( GameObject go )
    {
        // Until the tutorial reaches the complete phase the detail button does nothing, and the
        // popup stays open.
        if(MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase!=TutorialDataProcess.Phase.complete)
        {
            return;
        }
        if( cbClose != null )
        {
            // Passes the facility so the caller can open its details.
            cbClose.Invoke( Data );
        }
        ClosePopup();
    }
}
