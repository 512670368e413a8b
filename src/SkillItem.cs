/*
 * Shows one skill row of a unit: its name, pooled icon, effect icons, lock state, level-up cost,
 * and a level-up button. Set reads the skill and the next skill-up row from the tables. It colours
 * the coin and item costs by what the player owns, and asks AvailableSkillLevelUp, with popups
 * off, whether a level-up is possible. The result decides the button, its grayscale and the max
 * marker. Pressing the button runs the same check with popups on, then sends the request under
 * TransparentLoading. EndSkillLvUp builds the summary of the level-up effects and plays the
 * sounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillItem : MonoBehaviour
{
	public UISprite sprImg;
	public UISprite sprIconImg;
	public UILabel labelName;
	public UILabel labelCoinCount;
	public UILabel labelItemCount;
	public UILabel labelLevel;
	public UIButton btnUp;
	[SerializeField]
	private UISprite[] sprEffIcon;
	public UIStateToggle toggleSkillScroll;
	public GameObject m_goLock;
	public UILabel m_labelLock;
	public UILabel m_labelLock2;
	public UIStateToggle toggleRarityStar;
	public UIStateToggle toggleRarityNum;
	public GameObject goLevelUpText;
	public UILabel labelLevelUpText;
	public GameObject goCost;
	public GameObject goMax;
	public GameObject goButtonLock;
	public UILabel labelButtonLock;
	private master_skillRow skillData;
	private UnitData unit;
	private int currentLv;
	private master_skill_upRow nextUpRow;
	private bool isMysterySkill;
	/// <summary>
	/// Cost labels use this colour when the player can pay, and disableColor when they cannot.
	/// </summary>
	private Color availableColor = new Color(0.5921569f, 0.91764706f, 1f);
	private Color disableColor = new Color(0.91764706f, 0.20784314f, 0.28235295f);
	private Dictionary<string, SkillItem.LevelUpData> levelUpDataList = new Dictionary<string, SkillItem.LevelUpData>();

	/// <summary>
	/// A pooled icon taken in setIcon and handed back to the pool in OnDisable.
	/// </summary>
	private GameObject m_goIcon;

	[SerializeField]
	private Transform m_trnIconRoot;

	private SkillIcon scrSkillIcon;

	private void OnDisable()
	{
		if(m_goIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_SkillIcon", m_goIcon, false);
			m_goIcon = null;
		}
	}
	private void Awake()
	{
		btnUp.SetEventOnClick(delegate(GameObject go)
		{
			this.EventUp(go);
		});
	}
	public void Set(UnitData unitdata, int id, int lv, int nSkillNum)
	{
		this.skillData = Singleton<TableManager>.Instance.skillList.GetRow(id);
		this.currentLv = lv;
		this.unit = unitdata;
		this.labelName.text = this.skillData.name_ja;
		m_labelLock.text = SystemString.Get("word_get_skill_getdesc");
		m_labelLock2.text = SystemString.Get("word_get_skill_condition");
		// The toggle state is zero-based, so skill 1 maps to state 0.
		this.toggleRarityNum.SetToggleState(nSkillNum - 1);
		this.setIcon();
		bool _bLock = false;
		// Skills 1 and 2 are never locked; skill n above 2 unlocks once the unit's grade reaches
		// n. For example, skill 3 on a grade-2 unit is locked.
		if(nSkillNum <= 2)
			_bLock = false;
		else if(nSkillNum <= this.unit.Data.grade)
			_bLock = false;
		else
			_bLock = true;
		setLock(_bLock);
		goCost.SetActive( !_bLock );
		// This is null when no row exists for the next level, which the code treats as the maximum
		// level.
		nextUpRow = Singleton<TableManager>.Instance.skill_upList.GetRow(currentLv+1);
		// A mystery skill pays with the mystery item fields of the row, and a normal skill with
		// the skill item fields; state 0 of the scroll toggle marks the mystery case.
		isMysterySkill = unitdata.Base.mystery_skill_id == skillData.id;

		if(nextUpRow != null)
		{
			SetCoinCount(nextUpRow.use_game_coin);
			toggleSkillScroll.SetActive(true);
			toggleSkillScroll.SetToggleState(isMysterySkill == true ? 0 : 1);
			
			if(isMysterySkill)
				SetItemCount(nextUpRow.mystery_use_item_id, nextUpRow.mystery_use_item_count );
			else
				SetItemCount(nextUpRow.skill_use_item_id, nextUpRow.skill_use_item_count );
		}
		else
		{
			labelCoinCount.text = SB.Str("0");
			labelItemCount.text = SB.Str("0");
			toggleSkillScroll.SetActive(true);
		}

		goLevelUpText.SetActive(false);
		int itemid = nextUpRow == null ? 0 : (!isMysterySkill ? nextUpRow.skill_use_item_id : nextUpRow.mystery_use_item_id);
		// A result of 0 means the level-up is allowed; other values are the reasons checked in
		// AvailableSkillLevelUp. The button is enabled only at 0. At 1, the maximum level, the max
		// marker replaces the cost.
		int avail = AvailableSkillLevelUp(itemid, true);
		UISprite btnUpSpr = btnUp.tweenTarget.GetComponent<UISprite>();
		
		if(avail > 0)
		{
			btnUpSpr.Grayscale = true;
		}
		else
		{
			btnUpSpr.Grayscale = false;
		}
		btnUp.isEnabled = avail == 0;
		goMax.SetActive(avail == 1);
		
		if(avail == 1)
			goCost.SetActive(false);
		
		// The content lock is checked only for an unlocked slot; for a locked slot goButtonLock is
		// left as it was.
		if(!_bLock)
		{
			int nLockLv = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent(GD.ContentType.toStr(ContentType.unit_skill), string.Empty);
			// A positive value is the level that unlocks skill upgrades, and it is shown in the
			// lock label.
			if(nLockLv > 0)
			{
				goButtonLock.SetActive(true);
				labelButtonLock.text = SB.FormatStr(SystemString.Get("label_menu_unlock"), nLockLv );
			}
			else
			{
				goButtonLock.SetActive(false);
			}
		}
	}

	private void setIcon(){
		m_goIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_SkillIcon", m_trnIconRoot);
		
		scrSkillIcon = m_goIcon.GetComponent<SkillIcon>();
		scrSkillIcon.Set(this.skillData, this.currentLv, cbShowSkillInfo);
		scrSkillIcon.setSize(0.85f);
		List<skill_effectRow> list = null;
		// Skills with no effect table entry hide every effect sprite.
		if(Singleton<TableManager>.Instance.skill_effectDictionary.TryGetValue(this.skillData.id, out list))
		{
			// Effect sprites beyond the number of effect rows are hidden, and rows beyond the
			// number of sprites are ignored.
			for(int i = 0; i < this.sprEffIcon.Length; i++)
			{
				if(i < list.Count)
				{
					this.sprEffIcon[i].enabled = true;
					this.sprEffIcon[i].spriteName = list[i].icon;
				}
				else
				{
					this.sprEffIcon[i].enabled = false;
				}
			}
		}
		else
		{
			for(int i = 0; i < this.sprEffIcon.Length; i++)
				this.sprEffIcon[i].enabled = false;
		}
	}

	public void setLock(bool _bLock)
	{
		m_goLock.SetActive(_bLock);
	}

	private void SetCoinCount(int srcCoin)
	{
		if(srcCoin > MonoSingleton<AccountManager>.Instance.MyPageData.game_coin_1)
		{
			labelCoinCount.color = disableColor;
		}
		else
		{
			labelCoinCount.color = availableColor;
		}
		labelCoinCount.text = SB.Str(srcCoin);
	}
	private void SetItemCount(int index, int srcCount)
	{
		ItemBase itemBase = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex( index );
		if(itemBase != null)
		{
			if(srcCount > itemBase.Count)
			{
				labelItemCount.color = disableColor;
			}
			else
			{
				labelItemCount.color = availableColor;
			}
		}
		else
		{
			// When the player has no entry for the item, the cost counts as payable only if it is
			// zero.
			labelItemCount.color = srcCount == 0 ? availableColor : disableColor;
		}
		labelItemCount.text = SB.Str(srcCount);
	}
	private void ShowSkillInfo()
	{
		UIPopup_SkillInfo uIPopup_SkillInfo = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_SkillInfo>(PopupType.CharaSkillInfo, true, false);
		if(null != uIPopup_SkillInfo)
		{
			uIPopup_SkillInfo.Set(this.skillData, this.currentLv);
		}
	}
	
	/// <summary>
	/// The row comes from the icon's click, while the level shown is this item's currentLv.
	/// </summary>
	private void cbShowSkillInfo(master_skillRow row, int value)
	{
		UIPopup_SkillInfo uIPopup_SkillInfo = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_SkillInfo>(PopupType.CharaSkillInfo, true, false);
		if(null != uIPopup_SkillInfo)
		{
			uIPopup_SkillInfo.Set(row, this.currentLv);
		}
	}

	private void EventUp(GameObject go)
	{
		int itemid = !isMysterySkill ? nextUpRow.skill_use_item_id : nextUpRow.mystery_use_item_id;
		if(0 < AvailableSkillLevelUp(itemid))
		{
			return;
		}

		TransparentLoading.Process(
			true,
			MonoSingleton<APIRequest>.Instance.coUnitSkillLvUp(this.unit.Data.id, this.skillData.id,
				delegate(int flag)
				{
					EndSkillLvUp(flag);
				}
			)
		);
	}
	/// <summary>
	/// Checks in a fixed order and returns the first failure. 1 means max level, 2 too few coins, 3
	/// too few of an owned item, 4 a needed item the player does not have, and 5 a unit level below
	/// the next row's id. It returns 0 when all checks pass. With noPopupUp set it only reports the
	/// code and shows nothing.
	/// </summary>
	private int AvailableSkillLevelUp(int index, bool noPopupUp = false)
	{
		if(nextUpRow == null)
		{
			if(!noPopupUp)
			{
				MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox("Max skill level");
			}
			return 1;
		}
		if(nextUpRow.use_game_coin > MonoSingleton<AccountManager>.Instance.MyPageData.game_coin_1)
		{
			// The shortfall is shown in the popup; for example, a cost of 5000 with 3200 coins
			// shows 1800.
			long value = (long)nextUpRow.use_game_coin - MonoSingleton<AccountManager>.Instance.MyPageData.game_coin_1;
			if(!noPopupUp)
			{
				UIPopup_NotEnoughItem uIPopup_NotEnoughItem = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughItem>(PopupType.NotEnoughItem, true, false);
				if(null != uIPopup_NotEnoughItem)
				{
					uIPopup_NotEnoughItem.Set(value, true);
				}
			}
			return 2;
		}
		int srcCount = !isMysterySkill ? nextUpRow.skill_use_item_count : nextUpRow.mystery_use_item_count;
		ItemBase itemBase = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(index);
		
		if(itemBase != null)
		{
			if(srcCount > itemBase.Count)
			{
				if(!noPopupUp)
				{
					UIPopup_NotEnoughItem uIPopup_NotEnoughItem = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughItem>(PopupType.NotEnoughItem, true, false);
					if(null != uIPopup_NotEnoughItem)
					{
						uIPopup_NotEnoughItem.Set(itemBase);
					}
				}
				return 3;
			}
		}else if(srcCount > 0){
			if(!noPopupUp)
			{
				UIPopup_NotEnoughItem uIPopup_NotEnoughItem = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_NotEnoughItem>(PopupType.NotEnoughItem, true, false);
				if(null != uIPopup_NotEnoughItem)
				{
					uIPopup_NotEnoughItem.Set(index, false);
				}
			}
			return 4;
		}
		if(unit.Data.level < nextUpRow.id)
		{
			if(!noPopupUp)
			{
				MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox(SystemString.Get("label_failed_skill_level_up_level"));
			}
			return 5;
		}
		return 0;
	}

	private void EndSkillLvUp(int flag){
		scrSkillIcon.setEffectEnable();
		this.goLevelUpText.SetActive(true);
		// Effect rows are grouped by type, and their positive level-up rates and times are summed.
		// For example, two "atk" rows with rates 0.5 and 1.0 become one entry with rate 1.5.
		levelUpDataList.Clear();
		string recordStr = string.Empty;
		skillstringRow str = null;
		List<skill_effectRow> rows = Singleton<TableManager>.Instance.GetSkillEffectList(skillData.id);

		if(rows != null)
		{
			for(int i=0; i < rows.Count; i++)
			{
				if(!levelUpDataList.ContainsKey(rows[i].type))
				{
					LevelUpData temp = new LevelUpData();
					if(rows[i].lvup_rate > 0f)
					{
						temp.rate = rows[i].lvup_rate;
					}
					if(rows[i].lvup_effect_time > 0f)
					{
						temp.effecttime = rows[i].lvup_effect_time;
					}
					levelUpDataList.Add(rows[i].type,temp);
				}
				else
				{
					if(rows[i].lvup_rate > 0f)
					{
						levelUpDataList[rows[i].type].rate += rows[i].lvup_rate;
					}
					if(rows[i].lvup_effect_time > 0f)
					{
						levelUpDataList[rows[i].type].effecttime += rows[i].lvup_effect_time;
					}
				}				
			}

			GCFreeDictionaryIterator.Iterator<string, LevelUpData> it = GCFreeDictionaryIterator.GCFreeIterator<string,LevelUpData>( levelUpDataList ).GetEnumerator();
			while(it.MoveNext())
			{
				KeyValuePair<string,LevelUpData> iterator = it.Current;
				
				// Types without a row in skillstringList are left out of the text. Each remaining
				// type adds a rate phrase and/or a time phrase, each ending in a comma.
				str = Singleton<TableManager>.Instance.skillstringList.GetRow(iterator.Key);
				if(str != null)
				{
					if(iterator.Value.rate > 0f)
					{
						recordStr += str.str_jp;
						recordStr += SB.FormatStr( SystemString.Get("label_skill_lvup_rate"),iterator.Value.rate);
						recordStr += ",";
					}
					if(iterator.Value.effecttime > 0)
					{
						recordStr += str.str_jp;
						recordStr += SB.FormatStr( SystemString.Get("label_skill_lvup_time"),iterator.Value.effecttime);
						recordStr += ",";
					}
				}
			}
			// Removes the comma after the last phrase.
			recordStr = recordStr.TrimEnd(',');
			this.labelLevelUpText.text = recordStr;
		}
		
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("skill_level_up");
		unit_voiceRow voiceRow = Singleton<TableManager>.Instance.unit_voiceList.GetRow(unit.Data.unit_id);
		if( voiceRow != null )
		{
			// One of the unit's three power-up voice lines, picked by GlobalUtils.Choose, plays
			// after the level-up sound.
			MonoSingletonDontDestroyed<SoundManager>.Instance.Play(GlobalUtils.Choose(voiceRow.voice_powerup_001,voiceRow.voice_powerup_002,voiceRow.voice_powerup_003));
		}
	}
	/// <summary>
	/// Holds the summed level-up rate and effect time for one effect type while the summary text is
	/// built.
	/// </summary>
	private class LevelUpData
	{
		public float rate = 0f;
		public float effecttime = 0f;
	}
}
