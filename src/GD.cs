using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Game-define hub: shared constants, string converters for the server's enum strings and small
/// lookups used across screens (static), plus the values that screens hand to each other and the
/// input gate of the home map (instance, see GD.Screen.cs).
/// </summary>
public partial class GD : MonoSingletonDontDestroyed<GD>
{
	/// <summary>
	/// Result codes of the server envelope (rp.code).
	/// </summary>
	public static class httpPacket
	{
		public const int success = 0;
	}

	/// <summary>
	/// Deck types as the deck arrange screen reads them. 0 is "not set"; the PvP deck is deck type 2.
	/// </summary>
	public enum eDeckType
	{
		none = 0,
		pvp = 2,
	}

	/// <summary>
	/// Text language of the client. The master data carries Japanese text (name_ja).
	/// </summary>
	public static LanguageType Language = LanguageType.Japan;

	/// <summary>
	/// Index of each gacha menu's top panel (GachaScreen.goGachaMenuTop).
	/// </summary>
	public static readonly Dictionary<GachaMenu, int> GachaType = new Dictionary<GachaMenu, int>()
	{
		{ GachaMenu.cash,		0 },
		{ GachaMenu.gold,		1 },
		{ GachaMenu.pickup,		2 },
		{ GachaMenu.auction,	3 },
	};

	/// <summary>
	/// Order of the colour names used by sub grades and power levels; the index is the toggle state.
	/// </summary>
	static readonly string[] gradeColors = { "white", "yellow", "green", "blue", "purple", "orange", "red", "black" };

	/// <summary>
	/// Request object to JSON text, as the encrypted request body carries it.
	/// </summary>
	public static string GetJsonData(object obj)
	{
		return JsonMapper.ToJson(obj);
	}

	/// <summary>
	/// The gacha's menu from its gacha_type ("cash_gacha", "gold_gacha", "pickup_gacha",
	/// "auction_gacha"). Unknown types count as cash.
	/// </summary>
	public static GachaMenu getGachaMenu(GachaData data)
	{
		foreach (GachaMenu menu in Enum.GetValues(typeof(GachaMenu)))
		{
			if (data.gacha_type == menu.ToString() + "_gacha")
				return menu;
		}
		return GachaMenu.cash;
	}

	/// <summary>
	/// Toggle index of a colour name; an empty or unknown name gives 0 (white).
	/// </summary>
	public static int GetGradeColorIndex(string color)
	{
		int index = Array.IndexOf(gradeColors, color);
		return index < 0 ? 0 : index;
	}

	/// <summary>
	/// Splits a power level icon_color such as "blue2" into its colour name and level.
	/// A colour without a number has level 0, which means no level badge.
	/// </summary>
	public static void GetPowerColor_Level(string iconColor, ref string color, ref int level)
	{
		int pos = iconColor.Length;
		while (pos > 0 && char.IsDigit(iconColor[pos - 1]))
			pos--;

		level = pos < iconColor.Length ? int.Parse(iconColor.Substring(pos)) : 0;
		color = iconColor.Substring(0, pos);
	}

	/// <summary>
	/// The unit in a deck slot (0-4), or null for an empty slot.
	/// </summary>
	public static PlayerUnit GetUnitFromDeck(PlayerDeck deck, int index)
	{
		return MonoSingleton<AccountManager>.Instance.GetDeckUnit(deck, index);
	}

	/// <summary>
	/// Item and count as the item strings of requests and ItemDataProcess.ConsumeItem carry them:
	/// "id:count".
	/// </summary>
	public static string ItemStr(int itemId, int count)
	{
		return SB.Str(itemId, ":", count);
	}

	/// <summary>
	/// The tests below are ItemBase's own (isFragmentItem, isUnitFragment, isAbilityMaterial),
	/// asked of an item of the given effect type.
	/// </summary>
	static ItemBase ItemOfEffect(Item_EffectType effectType)
	{
		master_itemRow row = new master_itemRow();
		row.category = ItemCategory.toStr(default(Item_Category));
		row.effect_type = ItemEffectType.toStr(effectType);
		return new ItemBase(row);
	}

	public static bool isFragmentItem(Item_EffectType effectType)
	{
		return ItemOfEffect(effectType).isFragmentItem;
	}

	public static bool isUnitFragment(Item_EffectType effectType)
	{
		return ItemOfEffect(effectType).isUnitFragment;
	}

	public static bool isAbilityMaterial(Item_EffectType effectType)
	{
		return ItemOfEffect(effectType).isAbilityMaterial;
	}
}
