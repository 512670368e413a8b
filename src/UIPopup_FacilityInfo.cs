/*
 * Shows a facility's information in two tabs chosen by toggleMenu: index 0 is the effect text and
 * icon, and index 1 is a scrolling list of units from unit_proposalFacility. Set stores the
 * facility, fills the name and level, and opens the requested tab. For production facilities it
 * also registers RefreshProductionInfo with the facility process, so the stored-volume line can be
 * rebuilt later. Level-dependent effect values follow one linear rule: a base value plus
 * (facility_level − 1, floored at 0) times growth_value. OnExit returns the pooled icon and
 * destroys the scroll view.
 */
using UnityEngine;
using System.Collections.Generic;



public class UIPopup_FacilityInfo : UIPopup
{
    #region define
    private const int max_resource_level = 5;
    #endregion

    #region inspector

    public UIButton   btnClose;
    /// <summary>
    /// Each toggle's array index is the tab index that SetMenu expects: 0 for info and 1 for units.
    /// </summary>
    public UIToggle[] toggleMenu;
    public GameObject goInfo;
    public GameObject goUnit;

    public UILabel    labelName;
    public UILabel    labelInfoSrcLevel;

    public UILabel labelNextExp;
    public UILabel labelEffect;
    public UILabel labelDesc;
    public UISlider sliderExp;

    public UIRecycleScrollView scrollview;

    #endregion

    #region fields

    public Transform tsmFacilityIcon;

    private GameObject goFacilityIcon;
    private FacilityIcon facilityIcon;

    private FacilityData Data;
    /// <summary>
    /// Kept so EventListUpdate can map a scroll row index to its unit.
    /// </summary>
    private List<master_unit_proposalRow> proposalList;
    #endregion

    void Awake()
    {
        // Every toggle goes to EventMenu, which finds the tab index by matching the clicked
        // GameObject.
        for( int i = 0; i < toggleMenu.Length; ++i )
        {
            toggleMenu[i].SetEventOnClick( EventMenu );
        }
        btnClose.SetEventOnClick( EventClose );

        GlobalUtils.SetUISound ( this.gameObject );
        btnClose.SoundCancel();
    }

    public void Set(FacilityData data, int mode )
    {
        Data = data;

        labelName.text = data.serverData.Base.name;
        labelInfoSrcLevel.text = SB.Str(data.serverData.Data.facility_level);

        // The content is built before the toggles are set, and afterwards only toggleMenu[mode] is
        // on. mode must be a valid index into toggleMenu.
        SetMenu( mode );
        for( int i = 0; i < toggleMenu.Length; ++i )
        {
            toggleMenu[i].value = false;
        }
        toggleMenu[mode].value = true;

        if( GD.FacilityEffectType.toEnum( Data.serverData.Base.effect_type ) == FacilityEffectType.production )
        {
            // Only production facilities register this callback.
            Data.FaclityProcess.SetProductionCallback( RefreshProductionInfo );
        }
    }

    void EventClose( GameObject go )
    {
        ClosePopup();
    }

    void EventMenu( GameObject go )
    {
        for( int i = 0; i < toggleMenu.Length; ++i )
        {
            // A click from a GameObject not in toggleMenu changes nothing.
            if( toggleMenu[i].gameObject == go )
            {
                SetMenu( i );
                break;
            }
        }
    }

    void SetMenu( int index )
    {
        goInfo.SetActive( index == 0 );
        goUnit.SetActive( index == 1 );

        // The description is set whichever tab is shown.
        labelDesc.text = Data.serverData.Base.description;
        if( index == 1 )
        {
            List<master_unit_proposalRow> procList;
            // If the facility has no proposal entry, the scroll view is not initialized and keeps
            // its previous state.
            if( Singleton<TableManager>.Instance.unit_proposalFacility.TryGetValue( Data.serverData.Data.facility_id, out procList ) )
            {
                proposalList = procList;
                scrollview.Init( "UI/Prefab/Scr_FacilityProposalUnit", proposalList.Count, EventListUpdate,true );
                scrollview.InitPosition( false );
                UIPanel parentPanel =  this.transform.GetComponent< UIPanel >();
                UIPanel childPanel =  scrollview.GetComponent< UIPanel >();
                // Puts the scroll view's panel one depth above the popup's panel so the list draws
                // over it.
                childPanel.depth = parentPanel.depth + 1;
            }
        }
        else if( index == 0 )
        {
            switch( GD.FacilityEffectType.toEnum( Data.serverData.Base.effect_type ) )
            {
            case FacilityEffectType.contents_unlock:
                labelEffect.text = SB.FormatStr( SystemString.Get( "label_info_unlock_contents" )
                                                ,Data.serverData.Base.unlock_contents_name );
                break;
            case FacilityEffectType.production:
                {
                    master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow( Data.serverData.Base.target_item_id );
                    if( item != null )
                    {
                        // The level offset for the growth formula; for example, level 3 gives 2,
                        // and level 0 is clamped to 0.
                        int currentLevel = Data.serverData.Data.facility_level - 1;
                        if( currentLevel < 0 )
                            currentLevel = 0;

                        // Hourly production is (per-minute amount + currentLevel × growth_value) ×
                        // 60. For example, (0.5 + 2 × 0.25) × 60 shows "60.00".
                        string effectString = SB.FormatStr( SystemString.Get( "label_info_production" ), item.name
                                                                                ,string.Format( "{0:F2}",((Data.serverData.Base.producted_amount_per_minute + currentLevel * Data.serverData.Base.growth_value)*60f) )
                                                                                );
                        // Wraps the current volume in an NGUI color tag, then appends "/" and the
                        // storage capacity.
                        string productionVolumeStr = SB.Str( "[F89A0D]",Data.CurrentProductionVolume,"[-]","/",Data.serverData.Base.product_store_amount );
                        effectString = SB.Str( effectString,"\n",
                                               SB.FormatStr( SystemString.Get( "label_info_storage" ),item.name
                                                            ,productionVolumeStr ));
                        labelEffect.text = effectString;
                    }
                }
                break;
            case FacilityEffectType.storage:
                {
                    master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow( Data.serverData.Base.target_item_id );
                    if( item != null )
                    {
                        int currentLevel = Data.serverData.Data.facility_level - 1;
                        if( currentLevel < 0 )
                            currentLevel = 0;
                        // Capacity is product_store_amount + currentLevel × growth_value; for
                        // example, 100 + 2 × 50 shows 200.
                        labelEffect.text = SB.FormatStr( SystemString.Get( "label_info_storage" ),
                                                item.name
                                               ,Data.serverData.Base.product_store_amount + currentLevel * Data.serverData.Base.growth_value );
                    }
                }
                break;
            case FacilityEffectType.unit_status_buff:
                {
                    int currentLevel = Data.serverData.Data.facility_level - 1;
                    if( currentLevel < 0 )
                        currentLevel = 0;
                    // The buff value uses the same linear growth on buff_status_value.
                    labelEffect.text = SB.FormatStr( SystemString.Get( "label_info_buff_percent" ),
                                                    Singleton<TableManager>.Instance.skillstringList.GetRow( Data.serverData.Base.buff_status_type ).str_jp,
                                                    Data.serverData.Base.buff_status_value +  currentLevel * Data.serverData.Base.growth_value );
                }
                break;
            case FacilityEffectType.max_value_up:
                {
                    int currentLevel = Data.serverData.Data.facility_level - 1;
                    if( currentLevel < 0 )
                        currentLevel = 0;
                    labelEffect.text = SB.FormatStr( SystemString.Get( "label_info_buff" ),
                                                    Singleton<TableManager>.Instance.skillstringList.GetRow( Data.serverData.Base.max_up_param ).str_jp,
                                                    Data.serverData.Base.max_up_value +  currentLevel * Data.serverData.Base.growth_value );
                }
                break;
            }
            // The icon is built only on the info tab, and any earlier icon is returned to the pool
            // first.
            if( goFacilityIcon != null )
            {
                MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/Ico_FacilityIcon", goFacilityIcon, false );
                goFacilityIcon = null;
            }
            goFacilityIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/Ico_FacilityIcon", tsmFacilityIcon );
            facilityIcon = goFacilityIcon.GetComponent<FacilityIcon>();
            
            // The level suffix is capped at max_resource_level, as in the event popup.
            string sFacilityIconName = SB.Str( Data.serverData.Base.img_icon, "_"
                                               ,Data.serverData.Data.facility_level <= max_resource_level ? Data.serverData.Data.facility_level.ToString("D2") : max_resource_level.ToString("D2")
                                               ,".png" );
            Debug.Log(sFacilityIconName);
            facilityIcon.Set( sFacilityIconName );
        }

    }

    public override void OnExit()
    {
        if( goFacilityIcon != null )
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/Ico_FacilityIcon", goFacilityIcon, false );
            goFacilityIcon = null;
        }

        if( scrollview != null )
        {
            // Tears down the unit list built on the units tab.
            scrollview.Destory();
        }
    }

    /// <summary>
    /// Called for each visible scroll row; index refers to a position in proposalList.
    /// </summary>
    private void EventListUpdate( GameObject go, int index )
    {
        UIScr_FacilityProposalUnit unit = go.GetComponent< UIScr_FacilityProposalUnit >();
        if( unit != null )
        {
            unit.Set( proposalList[index].unit_id );
        }
    }

    /// <summary>
    /// Rebuilds the same production text as SetMenu's production case and overwrites labelEffect
    /// with it.
    /// </summary>
    public void RefreshProductionInfo( int volume )
    {
        master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow( Data.serverData.Base.target_item_id );
        if( item != null )
        {
            int currentLevel = Data.serverData.Data.facility_level - 1;
            if( currentLevel < 0 )
                currentLevel = 0;

            string effectString = SB.FormatStr( SystemString.Get( "label_info_production" ), item.name
                                               ,string.Format( "{0:F2}",((Data.serverData.Base.producted_amount_per_minute + currentLevel * Data.serverData.Base.growth_value)*60f) )
                                               );
            string productionVolumeStr = SB.Str( "[F89A0D]",Data.CurrentProductionVolume,"[-]","/" ,Data.serverData.Base.product_store_amount );
            effectString = SB.Str( effectString,"\n",
                                  SB.FormatStr( SystemString.Get( "label_info_storage" ),item.name
                                               ,productionVolumeStr ));
            labelEffect.text = effectString;
        }
    }
}
