/*
 * Shows one equipment slot: Set marks it empty when data is null, otherwise it shows the owned
 * equipment's name and stores the callback.
 */
using UnityEngine;

public class EquipmentIcon : MonoBehaviour {
	public GameObject goEmpty;

	public UILabel labelTestName;

	public UIButton btnOK;



	EquipmentBase equipment;
	System.Action<int> callback;

	void Awake(){
		btnOK.SetEventOnClick(EventOK);
	}

	public void Set(PlayerUnitEquipment data, System.Action<int> cb){
		goEmpty.SetActive(data == null);
		this.callback = cb;

		if (data != null){
			equipment = MonoSingleton<EquipmentDataProcess>.Instance.GetEquipment( data.player_equipment_id );
			labelTestName.text = (equipment == null) ? string.Empty : equipment.Name;
		}
		else{
			equipment = null;
			labelTestName.text = string.Empty;
		}
	}

	/// <summary>
	/// Switches to the AccEquip screen only when a callback is stored; the callback itself is not
	/// called.
	/// </summary>
	void EventOK(GameObject go){
		if (this.callback == null)
			return;

		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.AccEquip, null);
	}
}
