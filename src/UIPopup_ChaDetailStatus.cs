/*
 * Shows a popup listing sixteen stats of one unit, each split into base, equipment, master and
 * facility parts with a computed total. Set(UnitData) fills a fixed array of reusable CharStatItem
 * rows and copies them into statList. It then gives the row count to the recycle scroll view,
 * which calls EventListUpdate for each row it shows so the row widget reads statList by index.
 * statList stays empty until Set runs, so Set must be called before the list is used.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One display row: the parts of a stat as passed in, plus the total that Set computes from them.
/// </summary>
public class CharStatItem
{
    public string StatName;
    public float  BaseValue;
    public float  EquipmentValue;
    public float  FacilityValue;
    public float  SkinValue;
    public float  MasterValue;
    public float  TotalValue;
    /// <summary>
    /// Set only stores this flag; nothing in this file reads it.
    /// </summary>
    public bool IsRate = false;

    public CharStatItem()
    {
    }

    /// <summary>
    /// The parameter order puts masterValue before facilityValue, unlike the field order, so
    /// callers must pass them in that order. baseValue and skinValue are ints, the rest are floats.
    /// </summary>
    public void Set(string name, int baseValue, float equipmentValue, float masterValue, float facilityValue, int skinValue, bool isRate = false)
    {
        this.IsRate = isRate;

        this.StatName      = name;
        this.BaseValue     = baseValue;
        this.EquipmentValue= equipmentValue;
        this.FacilityValue = facilityValue;
        this.SkinValue     = skinValue;
        this.MasterValue   = masterValue;

        // The three bonuses are percentages of the base, summed rather than compounded, and
        // skinValue plays no part. For example, base 100 with equipment 10, facility 5 and master
        // 0 gives 100 + 10 + 5 + 0 = 115.
        TotalValue = baseValue + 
                    (baseValue * (equipmentValue * 0.01f)) + 
                    (baseValue * (facilityValue * 0.01f)) + 
                    (baseValue * (masterValue * 0.01f));
    }
}

public class UIPopup_ChaDetailStatus : UIPopup
{
    /// <summary>
    /// Sixteen Set calls fill the array in Set(UnitData). Every slot is copied into statList, so a
    /// larger value would list extra rows left at default values.
    /// </summary>
    private const int Max_Stat_Count = 16;

    public UIButton           btnOk;
    public UIButton           btnClose;
    public UIRecycleScrollView scrollview;
    public UILabel            labelTitle;
    public UILabel[]          labelCategory;

    private UnitData Data;
    private List<CharStatItem> statList = new List<CharStatItem>();
    /// <summary>
    /// Allocated once per popup instance. Set reuses the same CharStatItem objects on every call
    /// and creates only the missing ones.
    /// </summary>
    private CharStatItem[]     stats    = new CharStatItem[Max_Stat_Count];

    private void Awake()
    {
        btnOk.SetEventOnClick(EventClose);
        btnClose.SetEventOnClick(EventClose);

        // labelCategory must hold at least five labels, in column order base, equipment, master,
        // facility, total.
        labelTitle.text = SystemString.Get("title_stat_popup");
        labelCategory[0].text = SystemString.Get("stat_basic_value");
        labelCategory[1].text = SystemString.Get("stat_equipment_value");
        labelCategory[2].text = SystemString.Get("stat_master_value");
        labelCategory[3].text = SystemString.Get("stat_facility_value");
        labelCategory[4].text = SystemString.Get("stat_total_value");

        GlobalUtils.SetUISound(gameObject);
        btnClose.SoundCancel();
    }

    public void Set(UnitData data)
    {
        Data = data;

        for (int i = 0; i < Max_Stat_Count; i ++)
        {
            if (stats[i] == null)
            {
                stats[i] = new CharStatItem();
            }
        }

        // Strength, intelligence and health with all buff rates added, rounded to the nearest int.
        // These feed only the derived HP, attack and defense rows; the raw attribute rows below
        // use the unbuffed values.
        int str = (int)System.Math.Round(Data.Strength + Data.GetAllBuffStatRate(Data.Strength, Buff_Status_Type.strength, Equipment_Buff_Stat.strength));
        int inte = (int)System.Math.Round(Data.Intelligence + Data.GetAllBuffStatRate(Data.Intelligence, Buff_Status_Type.intelligence, Equipment_Buff_Stat.intelligence));
        int hp  = (int)System.Math.Round(Data.Health + Data.GetAllBuffStatRate(Data.Health, Buff_Status_Type.health, Equipment_Buff_Stat.health));

        int idx = 0;
        // idx advances once per row, so the display order is exactly the order of these calls. The
        // first six rows pass 0 for equipment and master, so their total is the base plus the
        // facility percentage only, and power gets no bonus at all.
        stats[idx ++].Set(SystemString.Get("word_unit_power"),                      (int)Data.Data.total_power, 0, 0, 0, 0);
        stats[idx ++].Set("HP",                                                     Data.GetCalcMaxHP(str, inte, hp), 0, 0, MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.HP)), 0);
        stats[idx ++].Set(SystemString.Get("word_phy_att"),                         Data.GetCalcPhysicalAttack(str), 0, 0, MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.pysical_offence)), 0);
        stats[idx ++].Set(SystemString.Get("word_magic_att"),                       Data.GetCalcMagicalAttack(inte), 0, 0, MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.magical_offence)), 0);
        stats[idx ++].Set(SystemString.Get("word_phy_def"),                         Data.GetCalcPhysicalDefense(str), 0, 0, MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.pysical_defence)), 0);
        stats[idx ++].Set(SystemString.Get("word_magic_def"),                       Data.GetCalcMagicalDefense(inte), 0, 0, MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.magical_defence)), 0);                                                                  
        stats[idx ++].Set(SystemString.Get("word_health"),                          (int)Data.Health,            Data.GetAllEquipmentBuffStat(Equipment_Buff_Stat.health),                   Data.GetAllMasterBuffStat(Equipment_Buff_Stat.health),                  MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.health)), 0);
        stats[idx ++].Set(SystemString.Get("word_strength"),                        (int)Data.Strength,          Data.GetAllEquipmentBuffStat(Equipment_Buff_Stat.strength),                 Data.GetAllMasterBuffStat(Equipment_Buff_Stat.strength),                MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.strength)), 0);
        stats[idx ++].Set(SystemString.Get("word_intelligence"),                    (int)Data.Intelligence,      Data.GetAllEquipmentBuffStat(Equipment_Buff_Stat.intelligence),             Data.GetAllMasterBuffStat(Equipment_Buff_Stat.intelligence),            MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.intelligence)), 0);
        stats[idx ++].Set(SystemString.Get("word_agility"),                         (int)Data.Agility,           Data.GetAllEquipmentBuffStat(Equipment_Buff_Stat.agility),                  Data.GetAllMasterBuffStat(Equipment_Buff_Stat.agility),                 MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.agility)), 0);
        // Rate stats are held as fractions and scaled to whole percent with truncation: 0.157
        // becomes 15.7 and is cast to 15.
        stats[idx ++].Set(SystemString.Get("word_critical_hit_rate"),               (int)(Data.CriticalHitRate * 100f),         Data.GetAllEquipmentBuffStat(Equipment_Buff_Stat.critical_hit_rate),        Data.GetAllMasterBuffStat(Equipment_Buff_Stat.critical_hit_rate),       MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.critical_hit_rate)), 0, true);
        stats[idx ++].Set(SystemString.Get("word_critical_damage_rate"),            (int)(Data.CriticalDamageRate * 100f),      Data.GetAllEquipmentBuffStat(Equipment_Buff_Stat.critical_damage_rate),     Data.GetAllMasterBuffStat(Equipment_Buff_Stat.critical_damage_rate),    MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.critical_damage_rate)), 0, true);
        stats[idx ++].Set(SystemString.Get("word_critical_hit_reduction_rate"),     (int)(Data.CriticalHitReduceRate * 100f),   Data.GetAllEquipmentBuffStat(Equipment_Buff_Stat.critical_hit_reduction_rate),    Data.GetAllMasterBuffStat(Equipment_Buff_Stat.critical_hit_reduction_rate),    MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.critical_brock_rate)), 0, true);
        stats[idx ++].Set(SystemString.Get("word_critical_damage_reduction_rate"),  (int)(Data.CriticalDamageReduceRate * 100f),Data.GetAllEquipmentBuffStat(Equipment_Buff_Stat.critical_damage_reduction_rate), Data.GetAllMasterBuffStat(Equipment_Buff_Stat.critical_damage_reduction_rate),    MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.critical_resist_rate)), 0, true);
        // Hit and evade are flagged as rates but are used without the ×100 scaling applied to the
        // critical rows.
        stats[idx ++].Set(SystemString.Get("word_hit_rate"),                        (int)Data.Hit,               Data.GetAllEquipmentBuffStat(Equipment_Buff_Stat.hit),                      Data.GetAllMasterBuffStat(Equipment_Buff_Stat.hit),                     MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.hit)), 0, true);
        stats[idx++].Set(SystemString.Get("word_evade_rate"),                       (int)Data.Evade,             Data.GetAllEquipmentBuffStat(Equipment_Buff_Stat.evade),                    Data.GetAllMasterBuffStat(Equipment_Buff_Stat.evade),                   MyPageDataProcess.Instance.GetFacilityBuffStat(GD.Buff_Status_Type.toStr(Buff_Status_Type.evade)), 0, true); 

        // Cleared first so that repeated Set calls do not append a second copy of the rows.
        statList.Clear();
        for (int i = 0; i < stats.Length; i++)
        {
            statList.Add(stats[i]);
        }

        // Init takes the row count and the update callback. The scroll view then asks
        // EventListUpdate to fill each row it instantiates.
        scrollview.Init("UI/Prefab/Scr_CharStatList", statList.Count, EventListUpdate);
        scrollview.InitPosition();

        UIPanel pp = GetComponent<UIPanel>();
        UIPanel sp = scrollview.GetComponent<UIPanel>();
        // Places the list's panel one depth above the popup's own panel, so NGUI draws the list
        // over the popup.
        sp.depth = pp.depth + 1;
    }

    public override void OnEnter()
    {
        Debug.Log("OnEnter By Popup Character Detail Status.");
    }

    public override void OnExit()
    {
        Debug.Log("OnExit By Popup Character Detail Status.");
        // The scroll view releases its rows here. The null check lets OnExit run when the field is
        // unset.
        if (scrollview != null)
        {
            scrollview.Destory();
        }
    }

    private void EventClose(GameObject _go)
    {
        ClosePopup();
    }

    private void EventListUpdate(GameObject go, int index)
    {
        UIScr_CharStatList item = go.GetComponent<UIScr_CharStatList>();
        if (item != null)
        {
            // The second argument is true for even indices and so alternates per row. index comes
            // from the scroll view and must be below statList.Count.
            item.Set(statList[index], index % 2 == 0);
        }
    }
}
