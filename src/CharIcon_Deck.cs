/*
 * Shows a deck slot: takes a character icon from the UI pool, fills it with the unit and its tap
 * callback, and marks each equipment slot as mastered, equipped or empty. Set must run before Icon
 * or the forwarding setters are used, and Release returns the pooled icon.
 */
using UnityEngine;

public class CharIcon_Deck : MonoBehaviour 
{
	public Transform tsm_CharIcon;

	private CharIcon charIcon;
	private GameObject goCharIcon;

	public UIStateToggle[] toggleEquip;

    [System.NonSerialized]
	public PlayerUnit Data;

    public CharIcon Icon
    {
        get
        {
            return charIcon;
        }
    }

	void Awake()
	{
	}

	public void Release()
	{
		MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", goCharIcon, false);
		goCharIcon = null;
	}

	public void Set(PlayerUnit data, System.Action<UnitData> cb = null)
	{
		Data = data;

		//表示するデータはnull許可しないが、外部からnullチェックなしで呼ばれる実装なのでここでチェックを行う.
		if( Data == null )
		{
			return;
		}
		
		goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsm_CharIcon);
		charIcon = goCharIcon.GetComponent<CharIcon>();

		UnitData setcData = null;

		// The player's own units come from CharacterDataProcess's stored data; other players'
		// units are built from the PlayerUnit.
		if (data.player_id == MonoSingleton<AccountManager>.Instance.UserID)
		{
			setcData = MonoSingleton<CharacterDataProcess>.Instance.GetUnitData(Data.id);
        }
		else
		{
			setcData = new UnitData(Data);
		}

        charIcon.Set(setcData, cb);

		// toggleEquip is indexed by equipment slot and needs at least EquipmentList.Length
		// entries.
		for(int i = 0; i < setcData.EquipmentList.Length; i++)
		{
			if(setcData.EquipmentList[i] != null)
			{
				if(setcData.EquipmentList[i].is_master == TableCode.YesNo.YES)
				{
					toggleEquip[i].SetToggleState((int)EQUIPMENT_EXP_TYPE.MASTER);
				}
				else
				{
					toggleEquip[i].SetToggleState((int)EQUIPMENT_EXP_TYPE.VALID);
				}
			}
			else
			{
				toggleEquip[i].SetToggleState((int)EQUIPMENT_EXP_TYPE.INVALID);
			}
		}
	}
	public void SetSelect(bool value)
	{
		charIcon.SetSelect(value);
	}

    public void SetNotAllow(bool value)
    {
        charIcon.SetNotAllow(value);
    }
    public void SetForceJoin(bool value)
    {
        charIcon.SetForceJoin(value);
    }
}
