/*
 * Lists the units that hold a given equipment so the player can pick one. Set gathers their ids,
 * sizes the scroll view to that count and shows holders against the total character count.
 * Choosing an icon reports the original unit, the chosen unit and the equipment id, then closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_EquipChange : UIPopup
{
    public UILabel labelTitle;
    public UILabel labelDesc;
    public UILabel labelEquipUnit;
    public UILabel labelCount;
    public UIRecycleScrollView scrollview;
    public UIButton btnClose;

    System.Action<UnitData, UnitData, int>callback;

    UnitData SelectedUnit;
    int Selected_Id;
    List<int> charIdList = new List<int>();

	void Awake()
	{
        labelTitle.text = SystemString.Get("title_change_equipment");
        labelDesc.text = SystemString.Get("label_change_equipment_desc");
        labelEquipUnit.text = SystemString.Get("label_equip_unit");

		btnClose.SetEventOnClick(EventClose);
	}

    public override void OnExit()
    {
        if (scrollview != null)
        {
            scrollview.Destory();
        }
    }

    public void Set(UnitData selectUnit, int equipment_id, System.Action<UnitData, UnitData, int> cb)
    {
        SelectedUnit = selectUnit;
        Selected_Id = equipment_id;

        charIdList.Clear();
        // The list is cleared first since the lookup fills the same list passed by ref.
        MonoSingleton<EquipmentDataProcess>.Instance.GetUnitIdsByEquipment(equipment_id, ref charIdList);

        scrollview.Init("UI/Prefab/Ico_CharaIcon", charIdList.Count, EventListUpdate, true);
        scrollview.InitPosition(false);

        // For example, 3 holders out of 40 owned characters passes 3 and 40 to the format.
        labelCount.text = SB.FormatStr(SystemString.Get("label_count_format"), (int)(charIdList.Count), (int)MonoSingleton<CharacterDataProcess>.Instance.CharList.Count);

        var parentpanel = transform.GetComponent<UIPanel>();
        var panel = scrollview.GetComponent<UIPanel>();
        // The scroll panel sits one depth above the popup panel so it draws in front.
        panel.depth = (parentpanel.depth + 1);

        callback = cb;
    }

	void EventListUpdate(GameObject go, int index)
	{
		var BOX = go.GetComponent<CharIcon>();
		if (BOX != null)
		{
            // The scroll index maps straight into charIdList, so row i shows the unit with the
            // i-th id.
            var unitdata = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(charIdList[index]);
            BOX.Set(unitdata, onSelectUnit);
		}
	}

    void EventClose(GameObject go)
    {
        ClosePopup();
    }

    void onSelectUnit(UnitData unit)
    {
        if(callback != null)
        {
            callback(SelectedUnit, unit, Selected_Id);
        }
        ClosePopup();
    }    
}
