/*
 * Drives a pooled equipment icon. One of three Set overloads first clears every overlay and source
 * through setDisableUseUI, then stores the source: an owned item, a unit-equipped item or a master
 * row. setPlay then reads whichever source is present to choose the sprite, the rarity frames, the
 * count, the proficiency slider and the crown for one screen, so Set must come before setPlay.
 * Button events are wired while the object is enabled. A click fires the selection action, the
 * short-tap callback, or both; a press-down fires the long-press callback with m_nItemIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipItemIcon : MonoBehaviour
{
	public ShowType m_eShowType { get; set; }
	public ItemType m_eType { get; set; }

	public enum ItemType : byte
	{
		Fragment,
		Unit_Fragment,
		Accessories,
	}

	public enum ShowType : byte
	{
		EquipInven,	// 장비 강화 창
		Inventory,	// 인벤 창
		Info,		// 정보 창
		Reward,		// 보상
	}

	public enum UseUIType : byte
	{
		Count,
		Selected,
		Mounting,
		Unlimited,
		Clock,
		Clear,
		Lock,
		Equip,
		Empty,
	}

	/// <summary>
	/// Indexed by casting UseUIType to byte, so the array order must follow the enum; setPlay
	/// reaches index 8 (Empty), so it needs at least nine entries.
	/// </summary>
	[SerializeField] protected GameObject[] m_goUseUI;		// [0] = count, [1] = Selected, [2] = Mounting, [3] = Unlimited, [4]= Time, [5] = Clear
	[SerializeField] protected UIButton_Custom m_btn;

	[SerializeField] protected UISprite m_spIcon;
	[SerializeField] UISlider			m_slider;
	[SerializeField] GameObject			m_goProficiencyMaster;	// 숙련도 max
	[SerializeField] UILabel			m_labelCount;

	[SerializeField] UIStateToggle      toggleCrown;
	
	[SerializeField] GameObject			m_goBadge;				// new 뱃지

	/// <summary>
	/// setPlay addresses [0] and [1] directly, so at least two entries are needed.
	/// </summary>
	[SerializeField] UIStateToggle[]	m_toggleFrame;			// 프레임 [0] = 형광물질, [1] = 프레임

	[SerializeField] UILabel			m_labelLock;
	
	[HideInInspector]public PlayerUnitEquipment m_cUnitEquip;

	
	private List<PlayerUnitEquipment> m_listUnitEquip = new List<PlayerUnitEquipment>();

	private EquipmentBase m_cItem = null;
	private Dictionary<int, PlayerUnitEquipment> m_dicUnitEquip = new Dictionary<int, PlayerUnitEquipment>();

	public EquipmentBase getItem { get { return m_cItem; } }
	public Action<EquipItemIcon> m_ActionSelected;
	private bool				m_bIsEquip = false;		// 장착 가능 영역인가요?
	public bool isEquip { get { return m_bIsEquip; } }

	private int					m_nProficiency = 0;
	public int 					getProficiency { get { return m_nProficiency; } }

	public UIDragScrollView 	m_DragScrollView;
	
	public void setData(EquipmentBase _cData) { m_cItem = _cData; }
	
	[SerializeField] GameObject			m_goMasterMark;

	[SerializeField] GameObject			m_goRoot;

	private master_equipmentRow			m_OriginBase	= null;
	[SerializeField] GameObject 		m_goFrame		= null;
	private int							m_nItemIndex	= 0;

	private Action<int> m_cbLongPress = null;
	private Action<int> m_cbShortTab = null;
	[SerializeField]int m_nEDIT_ID = 0;

	private void OnEnable()
	{
		if(m_btn != null)
		{
			m_btn.m_ActionClick += EventClick;
			m_btn.m_ActionPressDown += EventPressDown;
		}
	}

	/// <summary>
	/// Unsubscribing keeps handlers from being added twice when the object is re-enabled, and both
	/// tap callbacks are dropped, so they must be set again after re-enabling.
	/// </summary>
	private void OnDisable()
	{
		m_dicUnitEquip.Clear();
		m_cbLongPress = null;
		m_cbShortTab = null;
		if(m_btn != null)
		{
			m_btn.m_ActionClick -= EventClick;
			m_btn.m_ActionPressDown -= EventPressDown;
		}
	}

	public void SetLongTabCallback(Action<int> _cb)
	{
		m_cbLongPress = _cb;
	}


	#region set
	/// <summary>
	/// Returns the icon to a blank state at scale 1 and clears the item, unit item and master-row
	/// sources; m_nItemIndex and m_nProficiency are left as they were.
	/// </summary>
	private void setDisableUseUI()
	{
		for(int i=0; i<m_goUseUI.Length; ++i)
		{
			if(m_goUseUI[i] == null)
				continue;
			m_goUseUI[i].SetActive(false);
		}
		m_cItem = null;
		m_cUnitEquip = null;
		// A pooled icon keeps no selection callback from the screen that used it before.
		m_ActionSelected = null;

		m_slider.gameObject.SetActive(false);
		m_goProficiencyMaster.SetActive(false);
		toggleCrown.SetActive(false);
		m_goBadge.SetActive(false);
		m_goFrame.SetActive(true);
		m_goMasterMark.SetActive(false);

		for(int i=0; i<m_toggleFrame.Length; ++i)
		{
			m_toggleFrame[i].SetActive(true);
		}
		m_OriginBase = null;
		SetSize(1f);
	}

	/// <summary>
	/// Dereferences _cItem.Base, so _cItem must not be null; proficiency comes from the unit item
	/// when one is given, otherwise it is 0.
	/// </summary>
	public void	Set(EquipmentBase _cItem, Action<EquipItemIcon> _Action = null,PlayerUnitEquipment _cUnitItem = null)
	{
		setDisableUseUI();

		m_cItem = _cItem;
		m_cUnitEquip = _cUnitItem;
		m_OriginBase = m_cItem.Base;
		m_nItemIndex = m_cItem.Base.id;
		m_ActionSelected = _Action;
		if(_cUnitItem != null)
		{
			m_nProficiency = _cUnitItem.proficiency;
		}
		else
		{
			m_nProficiency = 0;
		}
	}

	public void Set(PlayerUnitEquipment _cItem, Action<EquipItemIcon> _Action = null)
	{
		setDisableUseUI();

		m_cItem = null;
		m_cUnitEquip = _cItem;
		if(m_cUnitEquip != null)
		{
			// The master row is found through the owned equipment; if none matches, m_OriginBase
			// stays null and setPlay keeps the equipment id at 0.
			var item = MonoSingleton<EquipmentDataProcess>.Instance.GetEquipment(m_cUnitEquip.player_equipment_id);
			m_OriginBase = (item == null) ? null : item.Base;
		}
		
		m_ActionSelected = _Action;
	}

	/// <summary>
	/// With only a master row, a click reports row.id through the short-tap callback.
	/// </summary>
	public void Set(master_equipmentRow row, Action<int> _Action = null)
	{
		setDisableUseUI();
		
		m_OriginBase = row;
		m_nItemIndex = row.id;
		m_cbShortTab = _Action;
	}
	#endregion

	public void setPlay(ShowType _eShow = ShowType.Inventory)
	{
		m_eShowType = _eShow;
		int nEquipmentID = 0;
		// The owned item's equipment_id wins; both remaining branches fall back to the master row
		// id.
		if(m_cItem != null)
		{
			nEquipmentID = m_cItem.Data.equipment_id;
		}
		else if(m_cUnitEquip != null && m_cUnitEquip.id >0)
		{
			if(m_OriginBase != null)
			{
				nEquipmentID = m_OriginBase.id;
			}
		}
		else
		{
			if(m_OriginBase != null)
			{
				nEquipmentID = m_OriginBase.id;
			}
		}
		
		if(m_OriginBase != null)
		{
			m_spIcon.gameObject.SetActive(true);
			for(int i=0; i<m_toggleFrame.Length; ++i)
			{
				m_toggleFrame[i].SetActive(true);
			}
		}

		// A row in the icon table starts an asynchronous sprite load; no row shows the Empty
		// overlay and hides the frame.
		equipment_iconRow row = Singleton<TableManager>.Instance.equipment_iconList.GetRow(nEquipmentID);
		if(row != null)
		{
			m_spIcon.enabled = true;
			m_goUseUI[(byte)UseUIType.Empty].SetActive(false);
			StartCoroutine(ItemIconManager.SetEquipmentIconAsync(m_spIcon, nEquipmentID));
			m_goFrame.SetActive(true);
		}
		else
		{
			m_spIcon.spriteName = string.Empty;
			m_goUseUI[(byte)UseUIType.Empty].SetActive(true);
			m_goFrame.SetActive(false);
		}


		switch(_eShow)
		{
			case ShowType.EquipInven:
			{
				var item = (m_cUnitEquip == null) ? null : MonoSingleton<EquipmentDataProcess>.Instance.GetEquipment(m_cUnitEquip.player_equipment_id);
				if(item != null)
				{
					// Rarity is 1-based and frame states are 0-based, so rarity 3 selects state 2.
					m_toggleFrame[0].SetToggleState((int)item.Base.rarity - 1);
					m_toggleFrame[1].SetToggleState((int)item.Base.rarity - 1);

					var equipRow = Singleton<TableManager>.Instance.equipmentList.GetRow(item.Data.equipment_id);

					setProficiencySlider(m_cUnitEquip.proficiency, equipRow.proficiency);

					if(m_cUnitEquip != null)
					{
						m_goMasterMark.SetActive(m_cUnitEquip.is_master == TableCode.YesNo.YES);
					}

					SetCrown(true);
				}
				else
				{
					// These fixed frame states apply when the unit equipment has no matching owned
					// item.
					m_toggleFrame[0].SetToggleState(1);
					m_toggleFrame[1].SetToggleState(8);
				}
			}break;

			case ShowType.Inventory:
			{
				// Reads m_cItem and getItem, so this screen needs the first Set overload; the
				// label reads the "word_x" string with the item count.
				m_goUseUI[(byte)UseUIType.Count].SetActive(true);
				m_slider.gameObject.SetActive(true);
				
				string strCount = null;
				m_toggleFrame[0].SetToggleState(m_cItem.Base.rarity - 1);
				m_toggleFrame[1].SetToggleState(m_cItem.Base.rarity - 1);
				strCount = string.Format(SB.Str(SystemString.Get("word_x"), "{0}"), getItem.Data.item_count);
				m_labelCount.text = strCount;

				var equipRow = Singleton<TableManager>.Instance.equipmentList.GetRow(getItem.Data.equipment_id);
				
				setProficiencySlider(m_nProficiency, equipRow.proficiency);

				if(m_cUnitEquip != null)
				{
					m_goMasterMark.SetActive(m_cUnitEquip.is_master == TableCode.YesNo.YES);
				}
				
				SetCrown(true);
			}break;

			case ShowType.Info:
			{
				for(int i=0; i<m_toggleFrame.Length; ++i)
				{
					m_toggleFrame[i].SetActive(false);
				}
				// The info screen hides both frames and the Equip overlay.
				m_goUseUI[(byte)UseUIType.Equip].SetActive(false);

				if(m_cUnitEquip != null)
				{
					m_goMasterMark.SetActive(m_cUnitEquip.is_master == TableCode.YesNo.YES);
				}

				SetCrown(true);
			}break;

			case ShowType.Reward:
			{
				// Needs m_OriginBase, so any Set overload that supplied a master row works here.
				m_toggleFrame[0].SetToggleState(m_OriginBase.rarity - 1);
				m_toggleFrame[1].SetToggleState(m_OriginBase.rarity - 1);
			}break;
		}
	}

	public void setLock(int _nNeedLv)
	{
		m_spIcon.spriteName = string.Empty;
		m_goUseUI[(byte)UseUIType.Lock].SetActive(true);
		m_labelLock.text = SB.FormatStr(SystemString.Get("word_release_player_level"), _nNeedLv);
		for(int i=0; i<m_toggleFrame.Length; ++i)
		{
			m_toggleFrame[i].SetActive(false);
		}
	}

	public void setEmpty()
	{
		m_spIcon.spriteName = string.Empty;

		for(int i=0; i<m_toggleFrame.Length; ++i)
		{
			m_toggleFrame[i].SetActive(false);
		}
	}

	/// <summary>
	/// Returns false when EquipmentDataProcess reports this item as equipped on the given unit,
	/// true otherwise; needs m_cItem.
	/// </summary>
	public bool IsEquip(int _nUnitID)
	{
		bool bResult = true;
		if(MonoSingleton<EquipmentDataProcess>.Instance.IsUnitEquip(_nUnitID, m_cItem.Data.id))
		{
			bResult = false;
		}
		return bResult;
	}

	private void Update()
	{ 
		if(getItem != null)
		{
			// Copies the current item's id into the serialized field every frame.
			m_nEDIT_ID = getItem.Data.id;
		}
	}

	public void setSelected(bool _bSelect)
	{
		m_goUseUI[(byte)UseUIType.Selected].SetActive(_bSelect);
	}

	/// <summary>
	/// Stores the flag read back through isEquip and shows or hides the Equip overlay to match.
	/// </summary>
	public void setEquip(bool _bEquip)
	{
		m_bIsEquip = _bEquip;
		m_goUseUI[(byte)UseUIType.Equip].SetActive(_bEquip);
	}

	#region private
	/// <summary>
	/// The fill is the ratio cur/max, e.g. 30/120 gives 0.25; the master marker shows once cur
	/// reaches max, e.g. 120/120.
	/// </summary>
	private void setProficiencySlider(float _fCur, float _fMax)
	{
		m_slider.gameObject.SetActive(true);
		float fValue = _fCur / _fMax;
		
		m_slider.value = fValue;
		
		if(_fCur >= _fMax)
		{
			m_goProficiencyMaster.SetActive(true);
		}
		else
		{
			m_goProficiencyMaster.SetActive(false);
		}
	}

	/// <summary>
	/// Both callbacks can fire on one click, and each plays the click sound.
	/// </summary>
	private void EventClick()
	{
		if(m_ActionSelected != null)
		{
			m_ActionSelected(this);
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play("click_ok", 0f);
			if(m_cUnitEquip != null)
			{
				Debug.Log("장식품 클릭 : " + m_cUnitEquip.player_equipment_id);
			}
		}

		if(m_cbShortTab != null)
		{
			m_cbShortTab(m_nItemIndex);
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play("click_ok", 0f);
		}
	}

	/// <summary>
	/// Fires on the button's press-down event, not after a hold delay.
	/// </summary>
	private void EventPressDown()
	{		
		if(m_cbLongPress != null)
		{
			m_cbLongPress(m_nItemIndex);
		}
	}

	public void SetSize(float scale)
	{
		m_goRoot.transform.localScale = new Vector3(scale, scale, scale);
	}

	/// <summary>
	/// Takes the effect value from m_cItem or, failing that, from the owned equipment behind
	/// m_cUnitEquip; with neither it returns and leaves the crown as it was.
	/// </summary>
	public void SetCrown(bool activeFlag)
	{
		float effect = 0f;

		if(m_cItem == null)
		{
			if(m_cUnitEquip != null)
			{
				var cEquipment = MonoSingleton<EquipmentDataProcess>.Instance.GetEquipment(m_cUnitEquip.player_equipment_id);
				if(cEquipment != null)
				{
					effect = cEquipment.Data.effect_value;
				}
				else
				{
					return;
				}
			}
			else
			{
				return;
			}
		}
		else
		{
			effect = m_cItem.Data.effect_value;
		}

		if (activeFlag)
		{
			// Thresholds are 90% and 70% of the master row's maximum, e.g. a maximum of 200 gives
			// gold at 180 or more and silver at 140 to 179; below 140 the crown is hidden.
			float goldLine = m_OriginBase.effect_value_max * 0.90f; 
			float SliverLine = m_OriginBase.effect_value_max * 0.70f;
			if (effect >= goldLine)
			{
				toggleCrown.SetActive(true);
				toggleCrown.SetToggleState(0); // 금왕관
			}
			else
			if (effect >= SliverLine)
			{
				toggleCrown.SetActive(true);
				toggleCrown.SetToggleState(1); // 은왕관
			}
			else
			{
				toggleCrown.SetActive(false);
			}
		}
		else
		{
			toggleCrown.SetActive(false);
		}
	}

	/// <summary>
	/// Index 0 is the Count overlay; the label uses the same "word_x" format as the Inventory
	/// screen.
	/// </summary>
	public void SetCount(bool value, int count)
	{
		m_goUseUI[0].SetActive(value);
		string strCount = null;
		strCount = string.Format(SB.Str(SystemString.Get("word_x"), "{0}"), count);
		m_labelCount.text = strCount;
	}

	#endregion private
}
