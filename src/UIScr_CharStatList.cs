/*
 * Fills one row of the character stat table with five columns: base, equipment, master, facility
 * and total.
 */
using UnityEngine;
using System;

public class UIScr_CharStatList : UIRecycleScrollItem
{
    public GameObject goBG;
    public UILabel labelName;
    public UILabel[] labelDetail;

    void Awake()
    {
    }

    public void ReleaseItem()
    { 
    }

    public void Set(CharStatItem data, bool bgType)
    {
        bool k = true;
        labelName.text = data.StatName;

        // labelDetail needs at least five labels. Base and total are rounded, and rate stats are
        // wrapped in the label_normal_buff_stat format.
        labelDetail[0].text = (data.IsRate) ? SB.FormatStr(SystemString.Get("label_normal_buff_stat"), SB.NumberStr(Math.Round(data.BaseValue))) : SB.NumberStr(Math.Round(data.BaseValue));
        
        // Bonuses above zero show up to two decimals, so 1.50 prints as 1.5 and 2.00 as 2. Zero or
        // less prints a gray dash.
        labelDetail[1].text = (data.EquipmentValue > 0.0f) ? SB.FormatStr(SystemString.Get("label_add_buff_stat"), data.EquipmentValue.ToString("0.##")) : SB.Str("[696969]", "   -");
        labelDetail[2].text = (data.MasterValue > 0.0f) ? SB.FormatStr(SystemString.Get("label_add_buff_stat"), data.MasterValue.ToString("0.##")) : SB.Str("[696969]", "   -");
        labelDetail[3].text = (data.FacilityValue > 0.0f) ? SB.FormatStr(SystemString.Get("label_add_buff_stat"), data.FacilityValue.ToString("0.##")) : SB.Str("[696969]", "   -");

        labelDetail[4].text = (data.IsRate) ? SB.FormatStr(SystemString.Get("label_normal_buff_stat"), SB.NumberStr(Math.Round(data.TotalValue))) : SB.NumberStr(Math.Round(data.TotalValue));

        // k is always true, so the background shows exactly when bgType is true.
        goBG.SetActive(bgType == k);

    }

    public override void OnReleaseUIResources()
    {
    }
}
