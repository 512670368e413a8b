/*
 * Pairs a player's equipment record with its master equipment row, looked up once by equipment_id,
 * and exposes the row's name.
 */
using UnityEngine;

public class EquipmentBase
{
	public PlayerEquipment Data;
	public master_equipmentRow Base;

	public EquipmentBase(PlayerEquipment data)
	{
		Data = data;
		Base = Singleton<TableManager>.Instance.equipmentList.GetRow(Data.equipment_id);
	}

	public string Name
	{
		get
		{
			return Base.name;
		}
	}
}
