/*
 * Holds one reward slot under tsmRoot that shows an item, etc, unit or equipment icon, each taken
 * from UIPool by prefab path. Every Set method first calls InitLabel and Release. Release returns
 * the held instance to the pool and clears all references, so the slot holds at most one child
 * icon. Long-tap item taps and all equipment taps go through onEventItemTab to the cbSelected
 * callback the caller passed. Unit callbacks go straight to CharIcon.
 */
using UnityEngine;
using System;

//보상 아이콘
public class RewardIcon : MonoBehaviour {
    public GameObject goGetItem;
    public Transform tsmRoot;
    public GameObject goClear;
    public UILabel m_labelChange;

    void Awake() {
    }

	#region item
	ItemIcon			itemIcon;
    GameObject          goItemIcon;
    /// <summary>
    /// In long-tap mode, SetReward gets no tap callback and onEventItemTab becomes the long-tap
    /// handler. ItemIcon tries that handler first on press-down, so the item id reaches cbSelected.
    /// Otherwise cb becomes the icon's empty-slot callback, which a tap fires because SetReward
    /// marks the slot empty.
    /// </summary>
    public master_itemRow SetItem(int item_id, int count, System.Action<int> cb = null, bool _bIsLongTab = false) {
        InitLabel();

        // Called before fetching so the previous child goes back to the pool before a new one is
        // placed under tsmRoot.
        Release();
        goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmRoot);
        itemIcon = goItemIcon.GetComponent<ItemIcon>();

        master_itemRow _cMasterItem = null;

        if (_bIsLongTab)
        {
            _cMasterItem = itemIcon.SetReward(item_id, count, null);
            itemIcon.SetLongTabCallback(onEventItemTab);
        }
        else
        {
            _cMasterItem = itemIcon.SetReward(item_id, count, cb);
        }

        cbSelected = cb;

        return _cMasterItem;
    }
	#endregion
	
	#region etc
	EtcIcon				etcIcon;
    GameObject          goEtcIcon;
    public void SetETCItem(string iconname, int count, System.Action<int> cb = null) {
		InitLabel();
		
        Release();
		goEtcIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_EtcIcon", tsmRoot);
		etcIcon = goEtcIcon.GetComponent<EtcIcon>();
		etcIcon.Set(iconname, count);

        cbSelected = cb;
	}
	#endregion

	#region unit
	CharIcon			charIcon;
    GameObject          goCharIcon;
    /// <summary>
    /// The callback is handed to CharIcon directly, so cbSelected is not changed by either unit
    /// overload.
    /// </summary>
    public void SetUnit(GachaUnit _cData, int count, System.Action<GachaUnit> cb = null, bool _bIsPressExclusive = false) {
        InitLabel();

        Release();
        goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmRoot);
		charIcon = goCharIcon.GetComponent<CharIcon>();
		charIcon.Set(_cData, cb, _bIsPressExclusive);
    }

    public void SetUnit(int unit_id, int count, Action<int, int> cb = null, bool _bIsPressExclusive = false) {
        InitLabel();

        Release();
        goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmRoot);
        charIcon = goCharIcon.GetComponent<CharIcon>();

        // The unit overload that takes an id looks up the table row and lets CharIcon fill itself
        // from it.
        master_unitRow _cRow = Singleton<TableManager>.Instance.unitList.GetRow( unit_id );

        charIcon.Set(_cRow, cb, _bIsPressExclusive);
    }

    /// <summary>
    /// Affects only a unit icon; it does nothing when the slot holds another kind.
    /// </summary>
    public void SetUnitGrade(int grade, int subgrade) {
        if (charIcon != null)
        {
            charIcon.setRarity(grade, subgrade);
            charIcon.setSubGrade(grade, subgrade);
        }
    }

	public void SetAbilityPower(int power) {
        if (charIcon != null)
        {
            charIcon.setAbilityPower(power);
        }
    }
	#endregion

	#region equip
	EquipItemIcon		equipIcon;
    GameObject          goEquipIcon;
    /// <summary>
    /// Without long-tap, onEventItemTab is the equipment tap handler. With long-tap, the tap
    /// handler is null, and the cast picks the Set overload that takes an int callback. Both paths
    /// finish in cbSelected and return the equipment row.
    /// </summary>
    public master_equipmentRow SetEquipment(int item_id, int count, System.Action<int> cb = null, bool _bIsLongTab = false) {
        InitLabel();

        Release();
		goEquipIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_EquipIcon", tsmRoot);
		var row = Singleton<TableManager>.Instance.equipmentList.GetRow(item_id);
		equipIcon = goEquipIcon.GetComponent<EquipItemIcon>();

        if (_bIsLongTab)
        {
            equipIcon.Set(row, (System.Action<int>)null);
            equipIcon.setPlay(EquipItemIcon.ShowType.Reward);
            equipIcon.SetLongTabCallback(onEventItemTab);
        }
        else
        {
            equipIcon.Set(row, onEventItemTab);
            equipIcon.setPlay(EquipItemIcon.ShowType.Reward);
        }

        cbSelected = cb;

        return row;
    }
	#endregion
	void EventSelect(GameObject go) {
        
	}

	/// <summary>
	/// Hides the obtained and clear markers so a reused slot does not keep them from its last
	/// reward.
	/// </summary>
	public void InitLabel() {
		goGetItem.SetActive(false);
        goClear.SetActive(false);
	}

	public void SetClearItem(bool flag) {
		goGetItem.SetActive(flag);
    }

    public void SetClear(bool flag) {
        goClear.SetActive(flag);
    }

    public void SetChange(bool _bIsEnable) {
        if (_bIsEnable) {
            m_labelChange.text = SystemString.Get("word_change", false);
        } else {
            m_labelChange.text = string.Empty;
        }
    }

    /// <summary>
    /// Each instance is returned under the same prefab path it was taken with, and then every
    /// reference is cleared. The helper calls below therefore do nothing until the next Set.
    /// </summary>
    public void Release() {

        if (goEtcIcon != null) {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_EtcIcon", goEtcIcon, false);
        }

        if (goEquipIcon != null) {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_EquipIcon", goEquipIcon, false);
        }

        if (goCharIcon != null) {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", goCharIcon, false);
        }

        if (goItemIcon != null) {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goItemIcon, false);
        }

        goEtcIcon       = null;
        etcIcon         = null;
        goEquipIcon     = null;
        equipIcon       = null;
        goItemIcon      = null;
        itemIcon        = null;
        goCharIcon      = null;
        charIcon        = null;

        SetChange(false);
    }

    //보상중에 아이템이 존재할 경우 반응을 일으킬 이벤트를 일으키게함
    public void onEventItemTab(int value) {
        if(cbSelected != null) {
            cbSelected(value);
        }
    }

    System.Action<int> cbSelected;

    public void SetDisableItemCount() {
        if(itemIcon != null) {
            itemIcon.SetActiveCount(false);
        }
    }

    public void SetEquipCount(bool value, int count) {
        if(equipIcon != null) {
            equipIcon.SetCount(value, count);
        }
    }

    /// <summary>
    /// Checks the unit icon, then the item icon, then the equipment icon. After any Set at most one
    /// of these is non-null, and an etc icon is never scaled.
    /// </summary>
    public void SetSize(float scale) {
        if(charIcon != null) {
            charIcon.SetSize(scale);
        }
        else if(itemIcon != null) {
            itemIcon.SetSize(scale);
        }
        else if(equipIcon != null) {
            equipIcon.SetSize(scale);
        }
    }
}
