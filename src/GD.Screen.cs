using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Instance side of GD: the values one screen leaves for the next (kept as a comma-separated
/// string in ScreenManager.objMenuSend, e.g. "0,3,0,0"), the input gate of the home map, and
/// small player lookups.
/// </summary>
public partial class GD
{
	const char screenStringSeparator = ',';

	/// <summary>
	/// While set, only this object of the home map takes input (see IsAllowInput).
	/// </summary>
	public GameObject goExclusiveInputObject;

	#region Screen strings

	void SetScreenString(params int[] values)
	{
		string[] parts = new string[values.Length];
		for (int i = 0; i < values.Length; ++i)
			parts[i] = values[i].ToString();
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = string.Join(screenStringSeparator.ToString(), parts);
	}

	/// <summary>
	/// The stored values in order; missing or unset ones are left out, so the caller's refs keep
	/// their defaults. objMenuSend is left as it is.
	/// </summary>
	int[] ParseScreenString()
	{
		string str = MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend as string;
		if (string.IsNullOrEmpty(str))
			return new int[0];

		string[] parts = str.Split(screenStringSeparator);
		List<int> values = new List<int>();
		for (int i = 0; i < parts.Length; ++i)
		{
			int value;
			if (!int.TryParse(parts[i], out value))
				break;
			values.Add(value);
		}
		return values.ToArray();
	}

	static void Take(int[] values, int index, ref int target)
	{
		if (index < values.Length)
			target = values[index];
	}

	public void ResetObjMenuSend()
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = null;
	}

	/// <summary>
	/// Quest select screen: menu (0 story, 1 character, 2 limited, 3 event), its sub value (chapter,
	/// unit id or tab), an event type and an area flag.
	/// </summary>
	public void SetQuestMenuString(int menuIndex, int subIndex, int eventType, int areaInfo = 0)
	{
		SetScreenString(menuIndex, subIndex, eventType, areaInfo);
	}

	public void ParseQuestMenuString(ref int menuIndex, ref int subIndex, ref int eventType, ref int areaInfo)
	{
		int[] values = ParseScreenString();
		Take(values, 0, ref menuIndex);
		Take(values, 1, ref subIndex);
		Take(values, 2, ref eventType);
		Take(values, 3, ref areaInfo);
	}

	/// <summary>
	/// Character screen: tab (MainMenu) and player unit id.
	/// </summary>
	public void SetCharacterMenuString(int menuIndex, int playerUnitId)
	{
		SetScreenString(menuIndex, playerUnitId);
	}

	public void ParseCharacterMenuString(ref int menuIndex, ref int playerUnitId)
	{
		int[] values = ParseScreenString();
		Take(values, 0, ref menuIndex);
		Take(values, 1, ref playerUnitId);
	}

	/// <summary>
	/// Deck arrange screen: deck type, list type (1 opens the unit list) and quest id.
	/// </summary>
	public void SetDeckArrangeScreenString(int deckType, int listType = 0, int questIndex = 0)
	{
		SetScreenString(deckType, listType, questIndex);
	}

	public void ParseDeckArrangeString(ref int deckType, ref int listType, ref int questIndex)
	{
		int[] values = ParseScreenString();
		Take(values, 0, ref deckType);
		Take(values, 1, ref listType);
		Take(values, 2, ref questIndex);
	}

	/// <summary>
	/// Gacha screen: the gacha to select.
	/// </summary>
	public void SetGachaScreenString(int gachaId)
	{
		SetScreenString(gachaId);
	}

	public void ParseGachaScreenString(ref int gachaId)
	{
		int[] values = ParseScreenString();
		Take(values, 0, ref gachaId);
	}

	/// <summary>
	/// Grade-up screen: player unit id and event type (1 after a grade up).
	/// </summary>
	public void SetGradeUpScreenString(int playerUnitId, int eventType)
	{
		SetScreenString(playerUnitId, eventType);
	}

	public void ParseGradeUpScreenString(ref int playerUnitId, ref int eventType)
	{
		int[] values = ParseScreenString();
		Take(values, 0, ref playerUnitId);
		Take(values, 1, ref eventType);
	}

	/// <summary>
	/// Profile screen: the player to show, 0 for oneself.
	/// </summary>
	public void SetProfileScreenString(int playerId)
	{
		SetScreenString(playerId);
	}

	public void ParseProfileScreenString(ref int playerId)
	{
		int[] values = ParseScreenString();
		Take(values, 0, ref playerId);
	}

	/// <summary>
	/// Unit unlock screen: the unit to reveal.
	/// </summary>
	public void SetUnitUnlockScreenString(int unitId)
	{
		SetScreenString(unitId);
	}

	public void ParseUnitUnlockScreenString(ref int unitId)
	{
		int[] values = ParseScreenString();
		Take(values, 0, ref unitId);
	}

	/// <summary>
	/// My page: the menu and its entry to open when the screen loads.
	/// </summary>
	public void SetMyPageMenuString(int menuIndex, int subIndex)
	{
		SetScreenString(menuIndex, subIndex);
	}

	public void ParseMyPageMenuString(ref int menuIndex, ref int subIndex)
	{
		int[] values = ParseScreenString();
		Take(values, 0, ref menuIndex);
		Take(values, 1, ref subIndex);
	}

	#endregion

	#region Input

	/// <summary>
	/// Blocks (or frees) every NGUI input while a home-map event plays. Freeing also ends the
	/// exclusive input of goExclusiveInputObject.
	/// </summary>
	public void SetBlockAllUI(bool block)
	{
		MonoStaticUI<UIMainRoot>.Instance.SetEventMask(block ? 0 : 1 << LayerMask.NameToLayer("UI"));
		if (!block)
			goExclusiveInputObject = null;
	}

	/// <summary>
	/// True when nobody holds the exclusive input, or the given object does.
	/// </summary>
	public bool IsAllowInput(GameObject go)
	{
		return goExclusiveInputObject == null || goExclusiveInputObject == go;
	}

	#endregion

	/// <summary>
	/// Toggle state of the stars of a grade and sub grade: the colour of its grade row.
	/// </summary>
	public int GetSubGradeColor(int grade, int subGrade)
	{
		List<master_gradeRow> rows;
		if (Singleton<TableManager>.Instance.gradeDictionary.TryGetValue(grade, out rows))
		{
			for (int i = 0; i < rows.Count; ++i)
			{
				if (rows[i].sub_grade_number == subGrade)
					return GetGradeColorIndex(rows[i].sub_grade_color);
			}
		}
		return 0;
	}

	/// <summary>
	/// Currency toggle of a token item: 1 for game coin (gold), 0 for platform coin (cash).
	/// </summary>
	public int GetTokenToggleIndex(int tokenItemId)
	{
		string effectType = MonoSingleton<ItemDataProcess>.Instance.GetItemEffectType(tokenItemId);
		return ItemEffectType.toEnum(effectType) == Item_EffectType.game_coin ? 1 : 0;
	}

	/// <summary>
	/// True when the player holds less of the token item than the price.
	/// </summary>
	public bool NotEnoughToken(int tokenItemId, int tokenCount)
	{
		long have = 0;
		string effectType = MonoSingleton<ItemDataProcess>.Instance.GetItemEffectType(tokenItemId);
		switch (ItemEffectType.toEnum(effectType))
		{
			case Item_EffectType.platform_coin:
				have = MonoSingleton<AccountManager>.Instance.Cash_All;
				break;
			case Item_EffectType.game_coin:
				have = MonoSingleton<AccountManager>.Instance.Gold;
				break;
			case Item_EffectType.colosseo_coin:
				have = MonoSingleton<AccountManager>.Instance.Colosseo_Coin;
				break;
			default:
				ItemBase item = MonoSingleton<ItemDataProcess>.Instance.GetItemByItemIndex(tokenItemId);
				if (item != null)
					have = item.Count;
				break;
		}
		return have < tokenCount;
	}

	#region Chapter event

	static string ChapterEventKey(int chapter)
	{
		return SB.Str("ChapterEvent_", MonoSingleton<AccountManager>.Instance.UserID, "_", chapter);
	}

	/// <summary>
	/// True once the opening event of the chapter has been shown (see SaveChapterEvent).
	/// </summary>
	public bool LoadChapterEvent(int chapter)
	{
		return PlayerPrefs.GetInt(ChapterEventKey(chapter), 0) == 1;
	}

	public void SaveChapterEvent(int chapter)
	{
		PlayerPrefs.SetInt(ChapterEventKey(chapter), 1);
		PlayerPrefs.Save();
	}

	#endregion

	#region How to get

	/// <summary>
	/// Whether the source of a how-to-get entry is open now: the shop's and the gacha's period,
	/// the event quest's period, and for a limited quest whether it is held today.
	/// </summary>
	public bool isCheckPeriodHowToGet(HowToGetData data)
	{
		DateTime now = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
		switch (data.type)
		{
			case HowToGetData.Type.shop:
				master_shopRow shop = Singleton<TableManager>.Instance.shopList.GetRow(data.id);
				return shop != null && GlobalUtils.IsPeriodCheck(shop.started_at, shop.finished_at, now);
			case HowToGetData.Type.gacha:
				master_gachaRow gacha = Singleton<TableManager>.Instance.gachaList.GetRow(data.id);
				return gacha != null && GlobalUtils.IsPeriodCheck(gacha.started_at, gacha.finished_at, now);
			case HowToGetData.Type.quest:
				master_questRow quest = Singleton<TableManager>.Instance.questList.GetRow(data.id);
				if (quest == null)
					return false;
				string remain = string.Empty;
				switch (QuestType.toEnum(quest.type))
				{
					case global::QuestType.limited:
						return MonoSingleton<QuestDataProcess>.Instance.GetRemainTimeOfLimitedQuest(quest, ref remain) != DateTime.MinValue;
					case global::QuestType.event_quest:
						return GlobalUtils.IsPeriodCheck(quest.start_at, quest.end_at, now);
				}
				return true;
		}
		return false;
	}

	/// <summary>
	/// Whether the player can enter the quest of a how-to-get entry: a unit quest must be
	/// unlocked, any other quest must already be in the player's progress.
	/// </summary>
	public bool isAvailableQuestHowToGet(HowToGetData data)
	{
		if (data.type != HowToGetData.Type.quest)
			return false;

		master_questRow quest = Singleton<TableManager>.Instance.questList.GetRow(data.id);
		if (quest == null)
			return false;

		if (QuestType.toEnum(quest.type) == global::QuestType.unit)
			return MonoSingleton<QuestDataProcess>.Instance.IsUnlockUnitQuest(data.id);

		return MonoSingleton<QuestDataProcess>.Instance.GetQuestProgress(data.id) != null;
	}

	#endregion
}
