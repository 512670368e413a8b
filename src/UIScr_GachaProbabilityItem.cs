/*
 * Shows one entry of a gacha probability list: one overload per content kind (unit, item,
 * equipment) looks up the master row, shows its name, fills the ratio area through setTypeUI and
 * takes a pooled icon. The stored menu type decides both which type root is shown and which pool
 * the icon goes back to in setRelease, which runs when the object is disabled.
 */
using UnityEngine;

public class UIScr_GachaProbabilityItem : MonoBehaviour
{
	[SerializeField]
	private UILabel m_labelName;
	[SerializeField]
	private GameObject m_goIconRoot;
	[SerializeField]
	private GameObject[] m_goTypeRoot;
	[SerializeField]
	private UILabel m_labelRatio;
	[SerializeField]
	private UILabel m_labelEquipStatus;
	[SerializeField]
	private UILabel m_labelEquipRatio;

	private GameObject m_goIcon;
	private bool m_bIsUnit;
	private int m_nGachaId;

	/// <summary>
	/// Every overload sets this before taking its icon, and setRelease reads it to choose the pool
	/// key.
	/// </summary>
	private UIPopup_GachaProbability.MenuType m_eType;

	void OnDisable()
	{
		setRelease();
	}

	public void setRelease()
	{
		if(m_goIcon != null)
		{
			// Unit returns the icon to the character-icon pool and any other type to the
			// reward-icon pool, so the menu type must match the overload used: the GachaUnit
			// overload takes a character icon, the others a reward icon.
			switch(m_eType)
			{
			case UIPopup_GachaProbability.MenuType.Unit:          MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", m_goIcon); break;
			default:MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/RewardIcon", m_goIcon); break;
			}
		}
		m_goIcon = null;
	}

	public void Set(UIPopup_GachaProbability.MenuType _eType, GachaUnit _cData, int _nGachaId)
	{
		m_eType = _eType;
		m_nGachaId = _nGachaId;

		master_unitRow cUnit = Singleton<TableManager>.Instance.unitList.GetRow(_cData.unit_id);

		m_labelName.text = cUnit.name_ja;

		setTypeUI(_cData.provision);

		m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", m_goIconRoot);

		CharIcon cIcon = m_goIcon.GetComponent<CharIcon>();
		cIcon.Set(_cData, cbDetailUnit);
	}

	public void Set(UIPopup_GachaProbability.MenuType _eType, GachaItem _cData, int _nGachaId)
	{
		m_eType = _eType;
		m_nGachaId = _nGachaId;

		master_itemRow cItem = Singleton<TableManager>.Instance.itemList.GetRow(_cData.item_id);
		m_labelName.text = cItem.name;
		setTypeUI(_cData.provision);

		m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", m_goIconRoot);

		RewardIcon cIcon = m_goIcon.GetComponent<RewardIcon>();
		cIcon.SetItem((int)cItem.id, 1, Singleton<GlobalUtils>.Instance.cbTabItemDetail);
	}

	public void Set(UIPopup_GachaProbability.MenuType _eType, GachaEquipment _cData, int _nGachaId)
	{
		m_eType = _eType;
		m_nGachaId = _nGachaId;

		master_equipmentRow cEquip = Singleton<TableManager>.Instance.equipmentList.GetRow(_cData.equipment_id);
		m_labelName.text = cEquip.name;
		setTypeUI(_cData.provision, _cData.effect_type, _cData.effect_value);

		m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/RewardIcon", m_goIconRoot);

		RewardIcon cIcon = m_goIcon.GetComponent<RewardIcon>();
		cIcon.SetEquipment(cEquip.id, 1, Singleton<GlobalUtils>.Instance.cbTabEquipmentDetail);
	}

	/// <summary>
	/// Unit, Soul and Item show the first type root with the provision as a percentage, so 2.5
	/// shows 2.5%. Equip shows the second root with the ratio, the effect name looked up by "word_"
	/// plus the effect type, and "+" with the value.
	/// </summary>
	private void setTypeUI(float _fProvision, string _strEffType = null, float _fEffValue = 0.0f)
	{
		switch (m_eType)
		{
		case UIPopup_GachaProbability.MenuType.Unit:
		case UIPopup_GachaProbability.MenuType.Soul:
		case UIPopup_GachaProbability.MenuType.Item:
			m_goTypeRoot[0].SetActive(true);
			m_goTypeRoot[1].SetActive(false);
			m_labelRatio.text = SB.Str(_fProvision, "%");
			break;
		case UIPopup_GachaProbability.MenuType.Equip:
			m_goTypeRoot[0].SetActive(false);
			m_goTypeRoot[1].SetActive(true);
			m_labelEquipRatio.text = SB.Str(_fProvision, "%");

			string strKey = SB.Str("word_", _strEffType);
			m_labelEquipStatus.text = SB.Str(SystemString.Get(strKey), "+", _fEffValue);
			break;
		}
	}

	/// <summary>
	/// Click callback for unit icons; opens the unit detail popup at the table's maximum player
	/// level.
	/// </summary>
	private void cbDetailUnit(GachaUnit _cData)
	{
		Debug.Log("유닛 선택 : " +_cData.unit_id);

		UIPopup_UnitDetail popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_UnitDetail>(PopupType.UnitDetail, true);
		if(popup != null)
		{
			popup.Set(_cData, Singleton<TableManager>.Instance.MaxPlayerLevel);
		}
	}
}
